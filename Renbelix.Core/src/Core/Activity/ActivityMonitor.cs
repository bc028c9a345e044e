/*
 * Records activity entries. QueueLog builds a LogEntry, queues it, raises NewLog at once and
 * starts the monitor if it is not running. A background watchdog thread drains the queue in
 * batches, pausing between rounds, and hands each batch to the nested Logger. The Logger appends
 * the entries as lines to Activity.Log, moves that file to Activity1.Log after MAX_LINE_COUNT
 * written lines, and keeps the newest entries in memory for GetLog. When started, it reloads that
 * cache from both files, older file first, and LogEntry turns entries into '|'-separated lines and
 * back.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Threading;
using System.Runtime.CompilerServices;

using Renbelix;
using Renbelix.Core;
using Renbelix.Core.Eventing;
using Renbelix.Protocol;

namespace Renbelix.Core.Activity
{
	/// <summary>
	///	ActivityMonitor description.
	/// </summary>
	public class ActivityMonitor : Entity
	{
		/// <summary>
		/// Manual-reset event the watchdog waits on between rounds; setting it ends the wait early.
		/// </summary>
		private System.Threading.ManualResetEvent wakeEvent;
		private Thread watchdogThread	= null;

		/// <summary>
		/// Entries waiting for the watchdog; QueueLog and the watchdog both lock on this queue
		/// while touching it.
		/// </summary>
		private Queue logQueue;

		private Logger logger;

		// Fire this event to publish a log message
		#region Events

		RemoteEventHandler newLogHandler = null;
		public event RemoteEventHandler NewLog {
			// Synchronized accessors lock the instance, so concurrent subscribers cannot lose each
			// other's += or -=.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.newLogHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.newLogHandler -= value; }
		}

		protected void OnNewLog(LogEntry entry) {
			
			// Runs on the thread that called QueueLog, before the watchdog has written the entry
			// to the file.
			if (this.newLogHandler != null)
				this.newLogHandler(new RemoteEventArgs(this, "NewLog", entry));
		}
		#endregion

		public ActivityMonitor(Engine engine)
			: base(engine)
		{
			this.logQueue	= new Queue();
			this.wakeEvent	= new System.Threading.ManualResetEvent(false);
			this.logger		= new Logger();

			this.Export();
		}

		public override void Start() {
			// The logger is started before the thread so that its running flag is set before a
			// batch can arrive; Log writes nothing while running is false.
			this.logger.Start();
			// A finished thread cannot be started again, so each Start after Stop makes a new one.
			if (this.watchdogThread == null || !this.watchdogThread.IsAlive) {
				this.watchdogThread = new Thread(new ThreadStart(Watchdog));
				this.watchdogThread.Name	= "ActivityMonitor Watchdog";
				this.watchdogThread.IsBackground = true;
				this.watchdogThread.Start();
			}
			base.Start();
		}

		public override void Stop() {
			base.Stop();
			// Entries still queued here are discarded, not written; the thread is aborted and
			// waited on for up to one second before the file writer is closed.
			this.logQueue.Clear();

			if (this.watchdogThread!=null && this.watchdogThread.IsAlive) {
				this.watchdogThread.Abort();
				this.watchdogThread.Join(1000);
			}
			this.logger.Stop();
		}

		public LogEntry[] GetLog(int num) {
			return this.logger.GetLog(num);
		}

		public void QueueLog(string code) {
			QueueLog(code, null);
		}


		public void QueueLog(AlertInfo info) {
			QueueLog (info.ID, info.Arguments);
		}

		/// <summary>
		/// Each item must be a string or null, since LogEntry casts every item to string. Queueing
		/// a message starts a stopped monitor.
		/// </summary>
		public void QueueLog(string code, params object[] items) {
			LogEntry entry = new LogEntry(code, items);

			lock(this.logQueue) this.logQueue.Enqueue(entry);
			OnNewLog(entry);

			if(!this.Running)
				this.Start();
		}

		public int LogsQueued {
			get { return this.logQueue.Count; }
		}

		private void Watchdog() {
			LogEntry[] entries	= null;

			Tracer.TraceIf(Tracer.ENTITY, "ActivityMonitor thread starting");
			try {
				while(true) {
					// The queue is copied and emptied under the lock, and the batch is written
					// after the lock is released, so QueueLog is not held up by file writes and
					// their pauses.
					lock(this.logQueue) {
						if (this.logQueue.Count > 0) {
							entries = new LogEntry[this.logQueue.Count];
							this.logQueue.CopyTo(entries, 0);
							this.logQueue.Clear();
						}
					}
					
					if (entries!=null && entries.Length > 0) {
						this.logger.WriteBatch(entries);
						entries = null;
					}

					//
					// Sleep
					//
					this.wakeEvent.Reset();
					// Reset comes first because a manual-reset event stays set, and a stale Set
					// would make the wait return at once. The wait is RetryInterval times
					// SleepUnit milliseconds, e.g. 5000 × 2 = 10000 ms.
					this.wakeEvent.WaitOne(this.RetryInterval * Engine.GetEngine().SleepUnit, false);
				}
			} catch(ThreadAbortException)
			{
			} catch(Exception x) {
				// Any other exception ends the loop and goes to the engine; the thread stays dead
				// until a later Start creates a new one.
				this.Engine.UnexpectedException(x);
			} finally {
				Tracer.TraceIf(Tracer.ENTITY, "ActivityMonitor thread finished");
			}
		}

		private void InterruptWait()
		{
			this.wakeEvent.Set();
		}

		#region Properties
		/// <summary>
		/// Kept in the engine config under this key, default 5000, and multiplied by SleepUnit for
		/// the watchdog's wait.
		/// </summary>
		public int RetryInterval {
			get { return this.Engine.Config.Get("ActivityMonitor.RetryInterval", 5000); }
			set { this.Engine.Config.Set("ActivityMonitor.RetryInterval", value); }
		}

		#endregion

		
		#region Logging
		//
		// NOTE: all logging done from main watchdog thread...
		//
		private class Logger
		{
			private string filename;
			private StreamWriter writer;
			private ArrayList cache;
			private bool running;
			/// <summary>
			/// Counts lines written since this Logger was made or last rotated; lines already in
			/// Activity.Log from earlier runs are not included.
			/// </summary>
			private int lineCount = 0;
			private 	int MAX_LINE_COUNT = 1000;
			/// <summary>
			/// The cache holds at most this many entries; EnsureCache drops the oldest beyond it.
			/// </summary>
			private 	int MAX_CACHE = 500;
			/// <summary>
			/// False until UpdateCache has loaded both files; until then Log writes nothing, though
			/// WriteBatch still adds entries to the cache.
			/// </summary>
			private bool init = false;

			public Logger() {
				this.lineCount = 0;
				EnsureFile();
				this.cache	= new ArrayList();
			}

			public void Start() {
				if (this.running)
					return;

				this.running = true;
				init = false;
				// Refill is requested only for an empty cache, which is the case after
				// construction or Stop.
				if (this.cache.Count == 0)
					Invoker.Invoke(new Invoker.V(this.UpdateCache));
			}

			public void Stop() {
				if (!this.running)
					return;

				this.running	= false;
				this.cache.Clear();
				EndLog();
			}

			/// <summary>
			/// Returns the newest num entries, oldest first. With 500 cached and num 20, start is
			/// 480 and entries 480 to 499 are copied; with num 600, num is cut to 500 and start
			/// stays 0.
			/// </summary>
			public LogEntry[] GetLog(int num) {
				LogEntry[] entries	= null;

				try {
					int start = 0;

					lock(this.cache) {
						if (num < cache.Count) {
							start = (cache.Count - num);
						} else if (num > cache.Count) {
							num = cache.Count;
						}
						entries = new LogEntry[num];
						this.cache.CopyTo(start, entries, 0, num);
					}
				} catch(Exception x) {
					Engine.GetEngine().UnexpectedException(x);
				}

				return entries;
			}

			/// <summary>
			/// The writer is closed after each batch, so the next batch reopens the file; the cache
			/// is trimmed once per batch.
			/// </summary>
			public void WriteBatch(LogEntry[] lines) {
				foreach(LogEntry log in lines) {
					Log(log);
					AddCache(log);
				}
				EndLog();
				EnsureCache();
			}

			/// <summary>
			/// Passing ensure false lets ReadToCache add a whole file and trim once afterwards.
			/// </summary>
			private void AddCache(LogEntry log, bool ensure) {
				lock(this.cache)
					this.cache.Add(log);
				if (ensure)
					EnsureCache();
			}

			private void AddCache(LogEntry log) {
				AddCache(log, true);
			}

			/// <summary>
			/// Activity1.Log is read before Activity.Log so the cache runs oldest to newest and the
			/// trim keeps the newest 500. The cache lock is held for the whole reload, per-line
			/// sleeps included, so GetLog waits until it ends.
			/// </summary>
			private void UpdateCache() {
				lock(this.cache) {
					//
					// Read old cached data from log files
					//
					string path = Path.Combine(Engine.GetEngine().Folder.FullName, "Activity1.Log");
					ReadToCache(path);

					path = Path.Combine(Engine.GetEngine().Folder.FullName, "Activity.Log");
					ReadToCache(path);

					EnsureCache();

					this.init = true;
				}
			}

			/// <summary>
			/// A line that LogEntry.Parse rejects throws out of the loop, ending that file's read
			/// but keeping the lines already added.
			/// </summary>
			private void ReadToCache(string path) {
				if (File.Exists(path)) {
					try {
						using (StreamReader reader = File.OpenText(path)) {
							string line = "";

							while((line = reader.ReadLine())!=null) {
								AddCache(LogEntry.Parse(line), false);
								Thread.Sleep(Engine.GetEngine().SleepUnit);
							}
						}
					} catch(Exception x) {
						Engine.GetEngine().UnexpectedException(x);
					}

				}
			}

			private void EnsureCache() {
				lock(this.cache) {
					while(this.cache.Count > MAX_CACHE)
						this.cache.RemoveAt(0);
				}
			}

			private void BeginLog() {
				try {
					// Opens in append mode, so a reopened file keeps its earlier lines.
					if (this.running && this.writer == null)
						this.writer = new StreamWriter(this.filename, true);
				} catch(Exception x) {
					Engine.GetEngine().UnexpectedException(x);
				}
			}

			private void EndLog() {
				try {
					if (this.writer != null) {
						this.writer.Flush();
						this.writer.Close();
						this.writer = null;
					}
				} catch(Exception x) {
					Engine.GetEngine().UnexpectedException(x);
				}
			}

			private void Log(LogEntry message) {
				try {
					if (this.running && init) {
						EnsureFile();
						if (this.writer == null)
							BeginLog();
						if (this.writer != null) {
							this.writer.WriteLine(message.ToString());
							this.writer.Flush();
						}
						this.lineCount++;
						// Each written line costs 5 × SleepUnit milliseconds of the watchdog's
						// time.
						Thread.Sleep(5 * Engine.GetEngine().SleepUnit);		// Put a pause after each write to give some breath
					}
				} catch(Exception x) {
					Engine.GetEngine().UnexpectedException(x);
				}
			}

			private void EnsureFile() {
				if (this.filename == null)
					this.filename = Path.Combine(Engine.GetEngine().Folder.FullName, "Activity.Log");

				// At 1000 lines the writer is closed, Activity.Log overwrites Activity1.Log and is
				// deleted, and lineCount restarts at 0; the next BeginLog creates a fresh
				// Activity.Log, so one older file is kept.
				if (this.lineCount >= MAX_LINE_COUNT) {
					try {
						EndLog();
						string path	= Path.Combine(Engine.GetEngine().Folder.FullName, "Activity1.Log");
						File.Copy(this.filename, path, true);
						File.Delete(this.filename);
						this.lineCount	= 0;
					} catch(Exception x) {
						Engine.GetEngine().UnexpectedException(x);
					}
				}
			}
		}

		#endregion
	}
		
	//
	// LogEntry
	//
	[Serializable]
	public class LogEntry
	{
		string messageCode;
		string[] items = null;
		DateTime date;

		public LogEntry(string code) : this(code, null) {}

		/// <summary>
		/// Stamps the current local time; a null items array leaves Option null.
		/// </summary>
		public LogEntry(string code, params object[] items) {
			this.messageCode = code;
			this.date = DateTime.Now;

			if (items != null) {
				int len = items.Length;
				this.items = new string[len];
				while(--len>=0) {
					this.items[len] = (string)items[len];
				}
			}
		}

		/// <summary>
		/// Rebuilds an entry from split line parts: part 0 is the timestamp, part 1 the code, the
		/// rest the items. For "t|C|a|b", len is 2, index 1 takes items[3] = "b" and index 0 takes
		/// items[2] = "a".
		/// </summary>
		public LogEntry(params object[] items) {
			if (items==null || items.Length < 2)
				throw new Exception(String.Format("Unable to parse LogEntry with unknown format={0}", items.ToString()));

			// Parsed with the current culture, the same culture Timestamp formats with when the
			// line is written.
			this.date = DateTime.Parse((string)items[0]);
			this.messageCode = (string)items[1];
			if (items != null) {
				int len = items.Length-2;
				if (len > 0) {
					this.items = new string[len];
					int index = len;
					while(--index>=0) {
						this.items[index] = (string)items[items.Length - len + index];
					}
				}
			}
		}

		public string[] Option {
			get { return this.items; }
		}

		public string Code {
			get { return this.messageCode; }
		}

		public string Timestamp {
			get { return this.date.ToString(); }
		}

		/// <summary>
		/// Splits on every '|', so a line reads back as written only while the code and items
		/// contain no '|'.
		/// </summary>
		public static LogEntry Parse(string s) {
			if (s == null)
				throw new Exception("Unable to parse LogEntry with unknown value");

			string[] parts = s.Split('|');
			return new LogEntry((object[])parts);
		}

		private string getOption() {
			if (this.items != null) {
				StringBuilder option = new StringBuilder();

				foreach(string item in this.items)
					option.Append("|").Append(item);
				return option.ToString();
			}
			return String.Empty;
		}
		
		/// <summary>
		/// Equality and hash use only the code, so entries with the same code but different times
		/// or items are equal.
		/// </summary>
		public override bool Equals(object obj) {
			return obj != null && obj is LogEntry && ((LogEntry)obj).messageCode == this.messageCode;
		}
		
		public override int GetHashCode() {
			return this.Code.GetHashCode();
		}

		/// <summary>
		/// Produces "timestamp|code" followed by "|item" for each item, the layout Parse reads
		/// back.
		/// </summary>
		public override string ToString() {
			return string.Format("{0}|{1}{2}",
				this.Timestamp, this.messageCode, getOption());
		}
	}
}
