/*
 * Decides when the alert table is written to disk and keeps statistics about those writes and
 * reads. SaveAlerts counts calls and saves once the unsaved-call count reaches SaveThreshold or
 * the last save is older than MaximumTime, unless the last save is younger than MinimumTime; a
 * forced call always saves. The bytes are written and read by an AlertsPersister. ReadAlerts
 * deletes the file when it cannot be deserialized, and RollAlerts moves the file to one of ten
 * numbered copies. A single lock serializes saves, reads and ToString, and FilePath must be set
 * before ReadAlerts.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Runtime.Serialization;
using Renbelix.Protocol;

namespace Renbelix.Core.Notification
{
	/// <summary>
	/// Manages disk IO for the local alerts database.  Uses configurable save and update parameters 
	/// to control persistence thesholds.
	/// </summary>
	/// <remarks>2.3.26 - Added error handling for serialization faults to detect corruption and repair.</remarks>
	public class AlertsOnDisk
	{
		/// <summary>
		/// Reported through LastStatus: SaveAlerts sets one of the first five values or SaveFailed,
		/// while ReadAlerts sets ReadRequested or ReadFailed.
		/// </summary>
		public enum Status
		{
			NoThresholdReached,
			SaveThresholdReached,
			TimeThresholdReached,
			FileSavedRecently,
			SaveRequested,
			ReadRequested,
			SaveFailed,
			ReadFailed
		};

		// Thread safety on bg save - serializing asserts
		private object syncLock = new object();
		private AlertsPersister persister = new AlertsPersister();
		private string path = null;
		private Status status = Status.NoThresholdReached;

		// Adjustments
		private TimeSpan maxElapsed = new TimeSpan(0, 10, 0);   // ten minutes
		private TimeSpan minElapsed = new TimeSpan(0, 1, 0);	 // one minute
		/// <summary>
		/// Number of unsaved SaveAlerts calls after which a save becomes due; attempts holds the
		/// current count and is reset to 0 after each disk write.
		/// </summary>
		private int maxAttempts = 200;
		private int attempts = 0;

		// Observed Stats
		private DateTime lastSave = DateTime.Now;
		private DateTime lastRead = DateTime.Now;

		/// <summary>
		/// Together with start, these feed the per-hour rates, which are measured from construction
		/// of this object.
		/// </summary>
		private int attemptsTotal = 0;
		private DateTime start = DateTime.Now;

		private int saveCount = 0;
		private int readCount = 0;
		private int saveTotal = 0;
		private int readTotal = 0;
		private int diskSaves = 0;
		private int diskReads = 0;
		private TimeSpan saveTime = TimeSpan.Zero;
		private TimeSpan readTime = TimeSpan.Zero;
		/// <summary>
		/// Minimums start at int.MaxValue and maximums at 0, so the first measured value sets both.
		/// </summary>
		private int minSpace = int.MaxValue;
		private int maxSpace = 0;
		private DateTime minSpaceTime;
		private DateTime maxSpaceTime;
		private int minRate = int.MaxValue;
		private int maxRate = 0;
		private DateTime minRateTime;
		private DateTime maxRateTime;

		/// <summary>
		/// Suffix counter for rolled copies; with RollMax 10 the suffixes cycle 0 to 9, so the
		/// eleventh roll replaces the ".0" copy.
		/// </summary>
		private int rollNumber = 0;
		private const int RollMax = 10;

		
		//---------------------------------------------------------
		// Public methods

		/// <summary>
		/// Saves the alert table when a save threshold is reached or the save is forced
		/// </summary>
		/// <param name="alerts"></param>
		/// <param name="forced"></param>
		/// <returns>True if the table was written to disk</returns>
		public bool SaveAlerts(Hashtable alerts, bool forced)
		{
			bool shouldSave = false;

			lock (syncLock)
			{
				// Collect stats
				attemptsTotal++;

				// Check thresholds
				status = Status.NoThresholdReached;
				// The order of checks matters: the MinimumTime throttle runs after the count and
				// age checks and overrides both, and forced overrides the throttle. Example with
				// the defaults: a 200th call 30 seconds after the last save does not save,
				// attempts rises to 201, and the first call after a full minute saves.
				if (maxAttempts <= attempts)
				{
					shouldSave = true;
					status = Status.SaveThresholdReached;
				}

				// lastSave starts at construction time, so no unforced save happens within
				// MinimumTime of creating this object.
				TimeSpan elapsed = DateTime.Now - lastSave;
				if (maxElapsed < elapsed)
				{
					shouldSave = true;
					status = Status.TimeThresholdReached;
				}

				// Throttle disk saves to admin rate
				if (elapsed < minElapsed)
				{
					shouldSave = false;
					status = Status.FileSavedRecently;
				}

				// Override thresholds
				if (forced)
				{
					shouldSave = true;
					status = Status.SaveRequested;
				}

				// Check for save
				if (shouldSave)
				{
					try
					{
						// Update stats
						lock (alerts)
						{
							DateTime before = DateTime.Now;
							// BytesSaved is the persister's running total, so the difference
							// across the write is the size of this one file; a total of 40960
							// before and 45056 after gives 4096.
							int fileSize = this.BytesSaved;

							// Saves alerts around in-memory tables
							{
								persister.SaveAlerts(alerts, this.path);
							}

							this.saveTime = this.saveTime.Add(DateTime.Now - before);
							this.diskSaves++;

							this.saveCount = alerts.Count;
							this.saveTotal += alerts.Count;

							// Uses the time taken before the write, so later age checks measure
							// from the start of this save.
							this.lastSave = before;

							// Roll up attempts
							this.attempts = 0;

							int newFileSize = this.BytesSaved - fileSize;
							// The assignment stores the running minimum; the comparison is true
							// when this save's size equals it, ties included, and then the time is
							// recorded. The maximum and the call-rate checks below work the same
							// way.
							if ((this.minSpace = Math.Min(this.minSpace, newFileSize)) == newFileSize)
								minSpaceTime = DateTime.Now;

							if ((this.maxSpace = Math.Max(this.maxSpace, newFileSize)) == newFileSize)
								maxSpaceTime = DateTime.Now;
						}
					}
					catch (Exception e)
					{
						status = Status.SaveFailed;
						// attempts is not reset here, so a later unforced call is still due to
						// save; the wrapped exception is caught by the caller's PersistState.
						throw new ApplicationException("Error saving alert database: " + this.path, e);
					}
				}
				else
				{
					// Track call volume
					attempts++;
				}

				// Track min and max call volumes
				int rate = this.AttemptRate;
				if ((minRate = Math.Min(minRate, rate)) == rate)
					minRateTime = DateTime.Now;

				if ((maxRate = Math.Max(maxRate, rate)) == rate)
					maxRateTime = DateTime.Now;
			}

			return shouldSave;
		}

		/// <summary>
		/// Moves the current alert file to a numbered copy
		/// </summary>
		public void RollAlerts()
		{
			// The copy is the current path plus a dot and a digit; rollNumber 12 gives the suffix
			// ".2".
			string copy = this.path + "." + (rollNumber % RollMax);
			Tracer.FormatIf(Tracer.ALERTS, "Rolling alert file to {0}", copy);
			
			if (File.Exists(this.path))
			{
				try
				{
					if (File.Exists(copy))
						File.Delete(copy);
					// File.Move does not overwrite an existing target, hence the delete above.
					File.Move(this.path, copy);
				}
				catch (Exception e)
				{
					Engine.SuspiciousException(e, "Error rolling alert file");
					Tracer.FormatIf(Tracer.ALERTS, "Roll of alert file failed with exception {0} (turn on suspicious exceptions)", e.GetType());
				}

				// Advances even when the move failed, but not when there was no file to roll.
				rollNumber++;
			}
			else
			{
				Tracer.FormatIf(Tracer.ALERTS, "Roll of alert file cancelled. Current alert file does not exist at path {0}", this.path);
			}
		}

		/// <summary>
		/// Reads the alert table from disk
		/// </summary>
		/// <returns>The alert table, or null if the file does not exist or was corrupt</returns>
		public Hashtable ReadAlerts()
		{
			Hashtable alerts = null;

			// To avoid save/read assert collision - make persister collection methods sync
			lock (syncLock)
			{
				// Collect IO
				status = Status.ReadRequested;

				// FilePath must be set before reading; Alerts sets it in its constructor.
				if (path == null)
					throw new ArgumentNullException("AlertsOnDisk.FilePath");

				if (File.Exists(path))
				{
					try
					{
						DateTime before = DateTime.Now;
						alerts = persister.ReadAlerts(this.path);

						this.readTime = this.readTime.Add(DateTime.Now - before);
						this.diskReads++;

						this.readCount = alerts.Count;
						this.readTotal += alerts.Count;

						this.lastRead = before;
					}
					catch (SerializationException e)
					{
						status = Status.ReadFailed;
						Engine.SuspiciousException(e);
						Tracer.TraceIf(Tracer.ALERTS, "Serialization error reading alert database.  Deleting.", path);

						// Possible corruption - start over
						try
						{
							File.Delete(path);
						}
						catch (Exception ex)
						{
							throw new ApplicationException("Possible error with file path: " + path, ex);
						}
					}
					catch (Exception e)
					{
						status = Status.ReadFailed;
						throw new ApplicationException("Error reading alert database: " + path, e);
					}
					
				}
				else
				{
					Tracer.TraceIf(Tracer.ALERTS, "Alert file doesn't exist: ", path);
					return null;
				}
			}

			return alerts;
		}


		//---------------------------------------------------------
		// Public properties

		public Status LastStatus
		{
			get { return status; }
		}

		public string FilePath
		{
			get { return this.path; }
			set { this.path = value; }
		}

		public TimeSpan MaximumTime
		{
			get { return this.maxElapsed; }
			set { this.maxElapsed = value; }
		}

		public TimeSpan MinimumTime
		{
			get { return this.minElapsed; }
			set { this.minElapsed = value; }
		}

		public int MaximumRate
		{
			get
			{
				int maxRate = 0;
				// Uses the Seconds component of MinimumTime, not the total; 30 seconds gives 3600
				// / 30 = 120 per hour, while exactly one minute has Seconds 0 and yields 0.
				if (0 < this.minElapsed.Seconds)
					maxRate = 3600 / this.minElapsed.Seconds;

				return maxRate;
			}
		}

		public int SaveThreshold
		{
			get { return this.maxAttempts; }
			set { this.maxAttempts = value; }
		}

		public TimeSpan TimeToSave
		{
			get
			{
                TimeSpan elapsed = TimeSpan.Zero;
				// Mean duration per disk save, found by dividing the accumulated ticks by the save
				// count; 0 saves gives zero.
				if (0 < this.diskSaves)
					elapsed = new TimeSpan(saveTime.Ticks / this.diskSaves);
				return elapsed;
			}
		}

		public TimeSpan TimeToRead
		{
			get
			{
                TimeSpan elapsed = TimeSpan.Zero;
				if (0 < this.diskReads)
					elapsed = new TimeSpan(readTime.Ticks / this.diskReads);
				return elapsed;
			}
		}

		public int AttemptRate
		{
			get
			{
				double attempts = 0;
				// Calls per hour since construction, truncated to int; 50 calls over half an hour
				// gives 100.
				double hours = (DateTime.Now - start).TotalHours;
				if (0 < hours)
					attempts = this.attemptsTotal / hours;

				return (int)attempts;
			}
		}

		public int DiskSaveRate
		{
			get
			{
				double rate = 0;
				double hours = (DateTime.Now - start).TotalHours;
				if (0 < hours)
					rate = this.diskSaves / hours;
				return (int)rate;
			}
		}

		public int DiskReadRate
		{
			get
			{
				double rate = 0;
				double hours = (DateTime.Now - start).TotalHours;
				if (0 < hours)
					rate = this.diskReads / hours;
				return (int)rate;
			}
		}

		public int BytesSaved
		{
			get { return this.persister.BytesSaved; }
		}

		public int BytesRead
		{
			get { return this.persister.BytesRead; }
		}

		public int AverageSpace
		{
			get
			{
                int space = 0;
				// Mean bytes per disk save, from the persister's cumulative byte count.
				if (0 < this.diskSaves)
					space = this.persister.BytesSaved / this.diskSaves;
				return space;
			}
		}

		public int AverageSave
		{
			get
			{
                int save = 0;
				if (0 < this.diskSaves)
					save = this.saveTotal / this.diskSaves;
				return save;
			}
		}

		public int AverageRead
		{
			get
			{
                int read = 0;
				if (0 < diskReads)
					read = readTotal / diskReads;
				return read;
			}
		}

		public override string ToString()
		{
			// Multi-line report used in Alerts trace output; holding the lock keeps the counters
			// consistent with one another, and any exception is appended to the text rather than
			// thrown.
			StringBuilder s = new StringBuilder(2056);
			lock (syncLock)
			{
				try
				{
					s.Append("\r\nPath: ").Append(path).
						Append("\r\nStatus: ").Append(status).
						Append("\r\nThresholds:  Old Age: ").Append(this.maxElapsed).
							Append(", Rate: ").Append(this.minElapsed).Append(" (").Append(MaximumRate).Append("/hr)").
							Append(", Outstanding: ").Append(maxAttempts).
						Append("\r\nSave calls:  Outstanding: ").Append(this.attempts).
							Append(", Total: ").Append(this.attemptsTotal).
						Append("\r\nCall Rates:  Avg: ").Append(this.AttemptRate).Append("/hr").
							Append(", Min: ").Append(this.minRate).Append("/hr at ").Append(Format(this.minRateTime)).
							Append(", Max: ").Append(this.maxRate).Append("/hr at ").Append(Format(this.maxRateTime)).
						Append("\r\nDisk saves:  ").Append(this.diskSaves).Append(", Last: ").Append(Format(this.lastSave)).Append(", Elapsed: ").Append(DateTime.Now - this.lastSave).Append(", Rate: ").Append(this.DiskSaveRate).Append("/hr").Append(", Total ").Append(Format(this.persister.BytesSaved)).
						Append("\r\nDisk reads:  ").Append(this.diskReads).Append(", Last: ").Append(Format(this.lastRead)).Append(", Elapsed: ").Append(DateTime.Now - this.lastRead).Append(", Rate: ").Append(this.DiskReadRate).Append("/hr").Append(", Total ").Append(Format(this.persister.BytesRead)).
						Append("\r\nDisk Space:  Avg: ").Append(Format(this.AverageSpace)).Append(", Min: ").Append(Format(this.minSpace)).Append(" at ").Append(Format(this.minSpaceTime)).Append(", Max: ").Append(Format(this.maxSpace)).Append(" at ").Append(Format(this.maxSpaceTime)).
						Append("\r\nSave times:  Avg: ").Append(this.TimeToSave).Append(", Total: ").Append(this.saveTime).Append(
						"\r\nRead times:  Avg: ").Append(this.TimeToRead).Append(", Total: ").Append(this.readTime).Append(
						"\r\nSave count:  Last: ").Append(saveCount).Append(", Total: ").Append(this.saveTotal).Append(", Avg: ").Append(AverageSave).Append("/disk save").
						Append("\r\nRead count:  Last: ").Append(readCount).Append(", Total: ").Append(this.readTotal).Append(", Avg: ").Append(AverageRead).Append("/disk read");
				}
				catch (Exception e)
				{
					s.Append("Exception encountered describing AlertsOnDisk object:").Append(e);
				}
			}

			return s.ToString();
		}

		//---------------------------------------------------------
		// Private methods

		private static string Format(int bytes)
		{
            const int KiloByte = 1024;

            string result = string.Empty;

            if (bytes == 0)
            {
                // Not enough filesize to register on display
                result = "0 Kb";
            }
            else if (bytes < KiloByte)
            {
                result = string.Format("0.{0}Kb", 10240 / bytes);
            }
            else
            {
                // Possible Kb sizes
                int kbytes = bytes / KiloByte;
                // Values of at least 1024 bytes are shown in whole Kb up to 1023 Kb, else in Mb
                // with one digit taken from the remaining Kb divided by 100; 3,500,000 bytes is
                // 3417 Kb, giving 3 and 345 / 100 = 3, so "3.3Mb".
                if (kbytes < KiloByte)
                {
                    // Kb size
                    result = string.Format("{0}Kb", bytes / KiloByte);
                }
                else
                {
                    // Mb sizes
                    result = string.Format("{0}.{1}Mb", kbytes / KiloByte, (kbytes % KiloByte) / 100);
                }
            }

            return result;
		}

		private static string Format(DateTime dt)
		{
			// Hour without leading zero, minutes, seconds, then month and day; no year is shown.
			return dt.ToString("H:mm:ss MM.dd");
		}
	}
}
