using System;
using System.IO;
using System.Collections;
using System.Management;
using System.Runtime.CompilerServices;
using Renbelix.Protocol;
using Renbelix.Core.Activity;
using Renbelix.Core.Eventing;

namespace Renbelix.Core.Notification
{
	/// <summary>
	/// The local administrative alert center.  Manages storage and dispersal of administrative data for
	/// the user interface.
	/// </summary>
	public class Alerts : Entity
	{
		//---------------------------------------------------------
		// Fields 

		// Administrative alert and event data
		private RemoteEventHandler newAlertInfoHandler, newAlertInfoExHandler, resetAlertsHandler;

		//---------------------------------------------------------
		// Private fields

		// Administrative alert and event data
		// Using a hashtable to avoid duplicates
		private Hashtable alertList = null;

		// Persistent alert database that spans application lifetime
		private object alertsLock = new object();

		// Received events are serviced by this local module
		private ActivityMonitor activity = null;  // back reference into logical engine

		// Disk IO - Wrapper to operate on memory
		private AlertsOnDisk diskAlerts = new AlertsOnDisk();
		/// <summary>
		/// Set only by LoadState, and it stays true after that; until then PersistState skips every
		/// save, so alerts posted before Start are kept in memory only.
		/// </summary>
		private bool loaded = false;

		/// <summary>
		/// Once the table holds this many alerts, the next PersistState saves it, rotates the file
		/// and cuts it down to the newest RetainThreshold entries.
		/// </summary>
		private const int RollThreshold = 500;
		/// <summary>
		/// Also used as the disk save threshold, so an unforced save is due once this many save
		/// calls have been skipped in a row.
		/// </summary>
		private const int RetainThreshold = 100;

		//---------------------------------------------------------
		// Constructors/dtor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="engine">Parent engine</param>
		public Alerts(Engine engine) : base(engine)
		{
			// Export runs before any field below is set, so it must not depend on the alert table
			// or on the disk settings.
			Export();

			// Connect back to ActivityMonitor
			this.activity = (ActivityMonitor)this.Engine.GetLocalEntity("ActivityMonitor");

			// New hashtable list
			alertList = new Hashtable();

			// Configure default dis setting
			this.diskAlerts.SaveThreshold = RetainThreshold;
			// Saves become due once ten minutes have passed since the last save.
			this.diskAlerts.MaximumTime = new TimeSpan(0, 10, 0);
			// Unforced saves are refused within one minute of the last save, even when another
			// threshold has been reached.
			this.diskAlerts.MinimumTime = new TimeSpan(0, 1, 0);
			// Set initial path
			// Register fixed path (before calling load)
			this.diskAlerts.FilePath = this.SavePath;
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~Alerts()
		{
			// The finalizer does a forced save, but only if LoadState has already run; any
			// exception is passed to Engine.UnexpectedException.
			this.PersistState(true /* forced */);
		}


		//---------------------------------------------------------
		// Public methods

		/// <summary>
		/// Called by local monitors/managers to post new administrative alerts to the local alerts center
		/// </summary>
		/// <param name="info"></param>
		public void PostAlert(AlertInfo info)
		{
			Tracer.TraceIf(Tracer.ALERTS && Tracer.DETAILED, "PostAlert: ", info);
			lock (this.alertsLock)
			{
				switch (info.AlertType)
				{
					// Quick status is not persistent
					case AlertType.Status:
						// Status alerts go only to the activity log: they are never stored, never
						// reach listeners and never trigger a save, because this returns before
						// PersistState.
						activity.QueueLog(info);
						return;

					// Remote alerts - Cumulative across all alerts
					case AlertType.Alert:    // Fire and Forget - NoAssert

						// Same ID replaces the earlier entry, so a repeated Alert ID keeps only
						// the latest post, and listeners still see it as Add.
						this.alertList[info.ID] = info;
						Tracer.FormatIf(Tracer.ALERTS && Tracer.DETAILED, "Alert {0} added (AlertType.Alert)", info.ID);

						// Mark as adds post removes since list is sorted by time
						info.Action = InfoAction.Add;
						this.OnNewAlertInfo(info);

						break;

						// Replace existing (update)  - no update option
					case AlertType.Assert:

						// Assert behaviour updates the value only when changes are posited.  
						// Since there is no confirmation on the other side it's ok to check for existence before the add
						// Possible race condition:  Thread-swap from existance check, then act with while existence condition shifts
						AlertInfo existing = GetAlert(info.ID);

						// A new ID is always a change; an existing ID counts as changed only when
						// its argument list differs.
						bool change = true;

						// Check for change (in unadjustable equals)
						if (existing != null)
						{
							// Existing alert, not a new add
							info.Action = InfoAction.Update;

							// Check for unchanged values
							if (info.Arguments.Count == existing.Arguments.Count)
							{
								change = false;

								for (int i = 0; i < existing.Arguments.Count; i++)
								{
									// Uses reference comparison on object, so boxed values that
									// are equal but are separate objects still count as a change
									// and are stored again.
									if (existing.Arguments[i] != info.Arguments[i])
									{
										change = true;
										break;
									}
								}
							}
						}
						else
						{
							info.Action = InfoAction.Add;
						}

						if (change)
						{
							{
								this.alertList[info.ID] = info;
								Tracer.FormatIf(Tracer.ALERTS && Tracer.DETAILED, "Alert {0} added (AlertType.Assert)", info.ID);
							}
							// Notify local listeners of new info
							this.OnNewAlertInfo(info);
						}
						break;

						// Remove from local listeners
					case AlertType.Clear:

						// ClearAlert takes alertsLock again on the same thread, which Monitor
						// allows, and it does its own PersistState, so a Clear saves twice.
						this.ClearAlert(info);
						break;

					default:
						break;
				}
			}

			// Persist the disk copy - will cache if disk io is a hit
			this.PersistState(false);
		}

		/// <summary>
		/// Clears alert from alert list
		/// </summary>
		/// <param name="info"></param>
		public void ClearAlert(AlertInfo info)
		{
			ClearAlert(info.ID);
		}

		/// <summary>
		/// Clears alert from alert list
		/// </summary>
		/// <param name="id"></param>
		public void ClearAlert(string id)
		{
			Tracer.FormatIf(Tracer.ALERTS && Tracer.DETAILED, "Clearing alert {0}", id);
			lock (this.alertsLock)
			{
				AlertInfo alert;

				{
					alert = this.GetAlert(id);
					if (alert != null)
					{
						alertList.Remove(id);
						Tracer.FormatIf(Tracer.ALERTS && Tracer.DETAILED, "Alert {0} removed", id);
					}
					else
					{
						Tracer.FormatIf(Tracer.ALERTS && Tracer.DETAILED, "Removal failed.  Alert {0} not found.  Purging from list.", id);
						// An unknown ID still sends a Remove, built from a new Assert alert with
						// that ID, so listeners can drop entries this table no longer has.
						alert = new AlertInfo(id, AlertType.Assert);
					}

					// Fire and forget
					alert.Action = InfoAction.Remove;
					this.OnNewAlertInfo(alert);
				}
			}

			// Persist the disk copy - will cache if disk io is a hit
			this.PersistState(false);
		}

		/// <summary>
		/// Gets cached info if exists
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public AlertInfo GetAlert(string id)   // used in Assert for update/add behaviour
		{
			// Reads the table without a lock; callers that need a consistent value must hold
			// alertsLock, as PostAlert does.
			return this.alertList[id] as AlertInfo;
		}

		/// <summary>
		/// Saves alerts to disk
		/// </summary>
		public void SaveAlerts()
		{
			this.PersistState(true /* forced */);
		}

		/// <summary>
		/// Snapshot of the current alerts
		/// </summary>
		public AlertInfo[] CurrentAlerts
		{
			get
			{
				// This locks the table itself, not alertsLock; AlertsOnDisk and AlertsPersister
				// lock the same table while they save it.
				lock (this.alertList)
				{
					try
					{
						AlertInfo[] results = new AlertInfo[this.alertList.Values.Count];
						this.alertList.Values.CopyTo(results, 0);

						return results;
					}
					catch (Exception e)
					{
						// Any failure during the copy gives an empty array rather than an
						// exception.
						Engine.SuspiciousException(e);
						return new AlertInfo[] { };
					}
				}
			}
		}

		private string SavePath
		{
			get
			{
				// FilePath is fixed when the object is built, so a later change to Engine.Folder
				// does not move the file.
				return Path.Combine(this.Engine.Folder.FullName, "Alerts.Renbelix");
			}
		}

		private void Fire(Delegate del, string name, AlertInfo info)
		{
			// Iterate delegates allowing particpant to be removed from async invocation
			if (del != null)
			{
				Delegate[] dels = del.GetInvocationList();

				foreach (Delegate sink in dels)
				{
					RemoteEventArgs args = new RemoteEventArgs(this, name, new object[] { info });
					try
					{
						// Each listener is called separately, so an exception in one is reported
						// without stopping the others.
						sink.DynamicInvoke(new object[] { args } /* params */ );
					}
					catch (Exception e)	// unhandled listener errors should not be localized
					{
						Engine.GetEngine().UnexpectedException(e);
					}
				}
			}
		}


		//---------------------------------------------------------
		// Remote events

		/// <summary>
		/// Hook point for local listeners
		/// </summary>
		public event RemoteEventHandler NewAlertInfo
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.newAlertInfoHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.newAlertInfoHandler -= value; }
		}

		/// <summary>
		///  Called when the local list receives new info
		/// </summary>
		/// <param name="info"></param>
		protected void OnNewAlertInfo(AlertInfo info)
		{
			// Fire the event
			this.Fire(newAlertInfoHandler, "NewAlertInfo", info);
		}

        
        public event RemoteEventHandler NewAlertInfoEx
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.newAlertInfoExHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.newAlertInfoExHandler -= value; }
		}

		/// <summary>
		/// Called when the local list is replaced by a set of alerts
		/// </summary>
		/// <param name="alerts"></param>
		protected void OnNewAlertInfoEx(AlertInfo[] alerts)
		{
			// This calls every listener in one chain, so the first exception stops the rest and
			// goes back to PersistState's catch.
			if (this.newAlertInfoExHandler != null)
				this.newAlertInfoExHandler(new RemoteEventArgs(this, "NewAlertInfoEx", new object[] { alerts }));
		}

		public event RemoteEventHandler ResetAlerts
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.resetAlertsHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.resetAlertsHandler -= value; }
		}

		protected void OnResetAlerts()
		{
			// Fire the event
			if (this.resetAlertsHandler != null)
				this.resetAlertsHandler(new RemoteEventArgs(this, "ResetAlerts", null));
		}

		//---------------------------------------------------------
		// Entity overrides

		/// <summary>
		/// Called by Actions.Perform to initialize the local entity
		/// </summary>
		public override void Start()
		{
			// Load cached values
			this.LoadState();

			// The load runs before base.Start, so alerts from the file are in the table when the
			// entity starts.
			base.Start ();
		}

		/// <summary>
		/// Called by Actions.Stop to release the local entity
		/// </summary>
		public override void Stop()
		{
			base.Stop ();
		}


		//---------------------------------------------------------
		// Private methods

		/// <summary>
		/// Simple save and reload
		/// </summary>
		private void PersistState(bool forced)
		{
			lock (this.alertsLock)
			{
				try
				{
					if (loaded)
					{
						// Example: at 499 alerts this is a normal throttled save; at 500 the file
						// is rotated and the newest 100 are kept.
						if (alertList.Count < RollThreshold)
						{
							// Adjusts for DiskIO parameters without thread blocking
							bool save = diskAlerts.SaveAlerts(alertList, forced);
							Tracer.FormatIf(Tracer.ALERTS && Tracer.DETAILED, "Alert database {0}: {1} [Thread {2}] {3}", save ? "saved: " : "not saved: ", diskAlerts.LastStatus, System.AppDomain.GetCurrentThreadId(), diskAlerts);
						}
						else
						{
							// Break up for performance
							diskAlerts.SaveAlerts(alertList, true);
							// The forced save just above writes the full table first, so the
							// rotated copy holds all the alerts before they are cut down.
							diskAlerts.RollAlerts();

							// Copy to array
							AlertInfo[] sorted = new AlertInfo[alertList.Count];
							alertList.Values.CopyTo(sorted, 0);

							// Sort by timestamp and roll off old entries
							Array.Sort(sorted, new TimeComparer());
							AlertInfo[] retained = new AlertInfo[RetainThreshold];
							// Sorted oldest first, so this copies the last 100. Example: with 520
							// entries it copies indexes 420 to 519.
							Array.Copy(sorted, sorted.Length - RetainThreshold, retained, 0, RetainThreshold);

							// Copy in retains
							alertList.Clear();
							// Listeners are told to reset before the retained set is sent, so
							// their views drop the discarded alerts.
							OnResetAlerts();

							foreach (AlertInfo info in retained)
								alertList[info.ID] = info;

							// Block add event - but reset local views
							OnNewAlertInfoEx(retained);

							Tracer.FormatIf(Tracer.ALERTS, "Rolled back alerts.  Retained {0} out of {1}", retained.Length, sorted.Length);

							// Persist purged table
							diskAlerts.SaveAlerts(alertList, true);

						}
					}
					else
					{
						Tracer.FormatIf(Tracer.ALERTS && Tracer.DETAILED, "Alert database not saved: Waiting to load from disk. [Thread {0}] {1}", System.AppDomain.GetCurrentThreadId(), diskAlerts);
					}
				}
				catch (Exception e) // Unknown or IO exception
				{
					this.Engine.UnexpectedException(e);
				}
			}
		}

		/// <summary>
		/// Simple load of cached values
		/// </summary>
		private void LoadState()
		{
			Hashtable cached;

			lock (this.alertsLock)
			{
				try
				{
					// Load wrapper 
					cached = this.diskAlerts.ReadAlerts();

					// Check for empty load condition
					if (this.alertList == null || this.alertList.Count == 0)
					{
						// An empty in-memory table is replaced outright; if the file is missing or
						// unreadable, cached is null and the check below makes a new table.
						this.alertList = cached;
					}
					else if (cached != null)
					{
						// Append alerts that have occured before load
						foreach (DictionaryEntry entry in cached)
						{
							// For an ID found in both, the value from the file overwrites the
							// alert posted before loading.
							this.alertList[entry.Key] = entry.Value;
						}
					}

					Tracer.FormatIf(Tracer.ALERTS, "Loaded alert database [Thread {0}] {1}", System.AppDomain.GetCurrentThreadId(), diskAlerts);
				}
				catch (Exception e)
				{
					this.Engine.UnexpectedException(e);
				}

				// Check for init load failure condition
				if (alertList == null)
				{
					// A failed read must still leave a table, because loaded is set to true next
					// and from then on saves go ahead.
					this.alertList = new Hashtable();
				}
				
				// Signal load complete
				loaded = true;
			}
		}

        #region TimeComparer
        /// <summary>
		/// Alert list comparer
		/// </summary>
		private class TimeComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return ((AlertInfo)x).Timestamp.CompareTo(((AlertInfo)y).Timestamp);
			}
		}
        #endregion
    }
}
