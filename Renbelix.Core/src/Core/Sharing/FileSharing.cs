using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.Remoting;
using System.Threading;
using Renbelix.Core;
using Renbelix.Core.Activity;
using Renbelix.Core.Eventing;
using Renbelix.Core.Notification;
using Renbelix.Core.Server;
using Renbelix.Core.Sharing;
using Renbelix.Core.Sharing.Filters;
using Renbelix.Core.Sync;
using Renbelix.Protocol;
using Renbelix.Util;

namespace Renbelix.Core.Sharing {
	/// <summary>
	/// Used to add and remove and maintain synchronized monitors.
	/// </summary>
	/// <remarks>
	/// <para>All activity within the client is performed or managed by this class.  It is the host class that
	/// provides the online synchronization service application and presents the public API for this service.</para>
	/// </remarks>
	public class FileSharing : Entity, ISharingClient
	{
		private static bool _isAvailable = true;

		private Slurpee slurpee;
		private FileMover mover;
		private Alerts alerts;
		private SyncEngine syncEngine;
		private ActivityMonitor activity;
		private HybridDictionary monitors;
		private MonEventHandler monEventHandler;
		private Thread problemFileReporterThread;

		public FileSharing( Engine engine ) : base (engine)
		{
			// The dictionary is case-insensitive, so monitor IDs that differ only in letter case
			// refer to the same entry.
			this.monitors = new HybridDictionary(true);
			this.monEventHandler = new MonEventHandler( this.OnMonEvent );
			this.slurpee = (Slurpee) this.Engine.GetLocalEntity( "Slurpee" );
			this.mover = (FileMover) this.Engine.GetLocalEntity( "FileMover" );
			this.alerts = (Alerts) this.Engine.GetLocalEntity( "Alerts" );
			this.activity = (ActivityMonitor) this.Engine.GetLocalEntity("ActivityMonitor");
			this.syncEngine = (SyncEngine) this.Engine.GetLocalEntity( "SyncEngine" );
			this.slurpee.StatusChange += new RemoteEventHandler( this.OnSlurpeeStatus );
			this.mover.ClientActivityChange += new FileMover.ClientActivityHandler(OnClientActivityChanged);
			// The problem-file reporter starts before reportEvent is created, which is fine
			// because only the change reporter uses that event.
			this.problemFileReporterThread = new Thread( new ThreadStart( this.ProblemFileReporter ) );
			this.problemFileReporterThread.Start();
			// reportEvent must exist before the change reporter thread starts, since that thread
			// resets and waits on it at once.
			this.reportEvent = new ManualResetEvent(false);
			this.changeReporterThread = new Thread(new ThreadStart(this.ChangeReporter));
			this.changeReporterThread.Start();
			this.suspendChecker = new Thread(new ThreadStart(this.SuspendChecker));
			this.suspendChecker.Name = "Suspend Checker Thread";
			this.suspendChecker.Priority = ThreadPriority.Lowest;
			this.suspendChecker.IsBackground = true;
			this.watchSuspendRun = true;
			this.suspendChecker.Start();
			// Export runs last, after all threads and handlers are in place.
			this.Export();
		}

		public override void Start()
		{
			// Start refuses to run without a live slurpee connection; OnSlurpeeStatus calls it
			// only on Connected.
			if ( !this.slurpee.Running )
			{
				throw new ApplicationException( "Slurpee connection not running" );
			}
			// Setting Handler makes this object receive the appliance callbacks such as FilePut
			// and SetSubscriptionInfo; Stop clears it after the base stop.
			this.slurpee.Handler = this;
			base.Start();
		}

		public override void Stop()
		{
			base.Stop();
			this.slurpee.Handler = null;
		}

		// event handler connected to slurpee.Status
		public void OnSlurpeeStatus( RemoteEventArgs args )
		{
			// osStatus, the previous status, is read from the event but only the current status
			// from slurpee decides what happens.
			SlurpeeStatus osStatus = (SlurpeeStatus) args.Args[0];
			SlurpeeStatus nsStatus = slurpee.Status;

			switch (nsStatus)
			{
				case SlurpeeStatus.Connected:
					if (!Running) Start();
					// Synchronization is requested and the mover resumed only when the monitor
					// list was fully refreshed, including client subscriptions.
					if (UpdateMonitors())
					{
						slurpee.Client.RequestSynchronization();
						this.mover.Resume();
					}
					break;
				case SlurpeeStatus.Idle:
				case SlurpeeStatus.Connecting:
				case SlurpeeStatus.ConnectError:
					// On losing the connection every monitor is dropped locally and pending mover
					// work flushed; they are rebuilt from the appliance on the next Connected
					// status.
					this.numToReport = 0;
					// Monitors returns a copy taken under the lock, so DeleteMonitor can remove
					// entries during this loop.
					foreach (Monitor monitor in Monitors) DeleteMonitor(monitor);
					this.mover.Flush();
					break;
			}
		}

		// invoked by FileMover when activity changes
		public void OnClientActivityChanged(ClientActivityInfo info)
		{
			Tracer.FormatIf(Tracer.SHARING,
					"OnClientActivityChanged - Uploads={0} Downloads={1} Tasks={2}",
					info.Uploads, info.Downloads, info.Tasks);
			// Activity is forwarded only while connected; changes made while disconnected are not
			// queued.
			if (slurpee.IsConnected) slurpee.Client.SetClientActivity(info);
		}

		// keep track of the number of unsychronized files
		private int _unsynchCount = 0;
		public int UnSynchCount
		{
			set
			{
				if (_unsynchCount != value)
				{
					_unsynchCount = value;
					if (value == 0) LastSynchTime = DateTime.Now;
					OnSyncProgressEvent();
				}
			}
			// Setting a different value always raises SyncProgressEvent, and reaching zero also
			// records LastSynchTime, so assigning the same count twice neither fires the event nor
			// updates the time.
			get
			{
				return _unsynchCount;
			}
		}

		/// <summary>
		/// The time of the last complete synchronization.
		/// </summary>
		public DateTime LastSynchTime
		{
			get { return Config.Get( "FileSharing.LastSynchTime", DateTime.MinValue ); }
			set { Config.Set( "FileSharing.LastSynchTime", value ); }
		}

		/// <summary>
		/// Whether Online-Sync is available.
		/// </summary>
		public static bool IsAvailable
		{
			get { return _isAvailable; }
			set { _isAvailable = value; }
		}

		/// <summary>
		/// List of attached monitors.
		/// </summary>
		public Monitor[] AttachedMonitors
		{
			get
			{
				ArrayList monitorList = new ArrayList();
				// Detached monitors are left out here, while Monitors returns every known monitor.
				foreach(Monitor monitor in this.Monitors) if (monitor.Attached) monitorList.Add(monitor);
				return (Monitor[]) monitorList.ToArray(typeof(Monitor));
			}
		}

		private int numToReport = 0;
		private ArrayList pendingBackups = new ArrayList(1);

		/// <summary>
		/// List all known monitors.
		/// </summary>
		/// <returns>Array of monitors.</returns>
		public Monitor[] Monitors
		{
			get
			{
				Monitor[] monitorsCopy = null;
				// The copy is taken under the same lock used for adding and removing monitors, so
				// callers can iterate it while the dictionary changes.
				lock(this)
				{
					monitorsCopy = new Monitor[this.monitors.Count];
					this.monitors.Values.CopyTo(monitorsCopy, 0);
				}
				return monitorsCopy;
			}
		}

		public int PollingPeriod
		{
			set { Config.Set("FileSharing.PollingPeriod", value); }
			// The value is in milliseconds; the default of 60000 is one minute.
			get { return Config.Get("FileSharing.PollingPeriod", 60000); } // get unknown dir changes once per minute
		}

		/// <summary>
		/// List of all known clients.
		/// </summary>
		public ClientInfo[] KnownClients
		{
			get { return (ClientInfo[]) slurpee.KnownClients.ToArray(typeof(ClientInfo)); }
		}

		/// <summary>
		/// List of KnownLocalUsers.
		/// </summary>
		public UserInfo[] KnownLocalUsers
		{
			get { return (UserInfo[]) slurpee.KnownLocalUsers.ToArray(typeof(UserInfo)); }
		}

		/// <summary>
		/// List of KnownRemoteUsers.
		/// </summary>
		public UserInfo[] KnownRemoteUsers
		{
			get { return (UserInfo[]) slurpee.KnownRemoteUsers.ToArray(typeof(UserInfo)); }
		}

		/// <summary>
		/// Whether a file is already backed-up.
		/// </summary>
		/// <param name="path">Folder or file path.</param>
		public bool IsBackedUp(string path)
		{
			Subscription sub = SubForPath(path);
			// A path outside every non-archive subscription counts as not backed up.
			return (sub != null && sub.IsBackedUp(path));
		}


		/// <summary>
		/// Tests whether a new monitor can be created.
		/// </summary>
		/// <param name="path">Folder or file path.</param>
		/// <returns>Monitor standing.</returns>
		public MonitorStanding TestMonitor(string path)
		{
			return TestMonitor( new FileSystemItem(path) );
		}

		/// <summary>
		/// Test whether a new monitor can be created.
		/// </summary>
		/// <param name="item">FileSystemItem.</param>
		/// <returns>Monitor standing.</returns>
		public MonitorStanding TestMonitor( FileSystemItem item )
		{
			Tracer.FormatIf(Tracer.ACCEPTANCE, "FileSharing.TestMonitor(\"{0}\") called", item.FullPath);

			// verify that the folder meets backup criteria
			MonitorStanding standing = new MonitorStanding();
			standing.Backup = FileTest.CheckAllowedBackup(item, null, null);
			if (!standing.Backup.Legal)
			{
				Tracer.FormatIf(Tracer.ACCEPTANCE, "FileSharing.TestMonitor(\"{0}\"): Not a legal backup.", item.FullPath);
				// A folder that does not exist yet is still tested for monitoring and nesting; any
				// other illegal reason returns at once with only Backup filled in.
				if (standing.Backup.Reason != BackupReason.DoesNotExist) return standing;
			}
			string path = item.FullPath;

			// check if already monitored
			standing.AlreadyMonitored = IsWatched(path);
			if (standing.AlreadyMonitored)
			{
				Tracer.FormatIf(Tracer.ACCEPTANCE, "FileSharing.TestMonitor(\"{0}\"): Already monitored.", item.FullPath);
				return standing;
			}

			// check if contains monitor
			foreach(Monitor monitor in AttachedMonitors)
			{
				foreach(Subscription existingSub in monitor.Subscriptions)
				{
					// The character check after StartsWith requires a backslash right after the
					// prefix, so a test path of C:\Data matches C:\Data\Sub but not C:\Database.
					// The equality test comes first so that indexing at path.Length never runs on
					// a string of exactly that length.
					if (existingSub.LocalPath == @path ||
						 (existingSub.LocalPath.StartsWith(@path) &&
                            existingSub.LocalPath[path.Length] == '\\'))
					{
						standing.ContainsMonitor = true;
						// This break leaves only the inner loop, so the remaining monitors are
						// still scanned even after a match.
						break;
					}
				}
			}
			Tracer.FormatIf(Tracer.ACCEPTANCE,
                "FileSharing.CanShare(\"{0}\") called: {1}", path, standing.ToString());

			return standing;
		}

		/// <summary>
		/// Create a new client monitor.
		/// </summary>
		/// <param name="name">Name of monitor.</param>
		/// <param name="path">Path to new backup folder.</param>
		/// <returns>ShareInfo object for this backup else null for any indiscretion.</returns>
		public ShareInfo CreateBackup(IUserServlet userSession, string name, string path, RestoreInfo restoreInfo)
		{
			ShareInfo shareInfo = null; // return value
			try
			{
				lock (this)
				{
					// A path stays on the pending list from a successful request until
					// SetSubscriptionInfo removes it, so a second request for the same folder
					// during that time is refused with null.
					if (this.pendingBackups.Contains(path))
					{
						Engine.SuspiciousException(new ApplicationException(
							"Attempt to create backup that appears on pending backup list -- ignoring"));
						return null;
					}
				}

				// create monitor
				MonitorInfo monitorInfo = new MonitorInfo( name );
				if (restoreInfo != null) monitorInfo.RestoreInfo = restoreInfo;
				monitorInfo.CreatorUserID = ((UserSession)userSession).ID;
				shareInfo = userSession.CreateMonitor( monitorInfo );
				userSession.Subscribe( new SubscriptionInfo(
					shareInfo.MonitorID, shareInfo.ID, path ) );
				this.activity.QueueLog("FileSharing.CreateBackup", path);
				// The path is added only after both remote calls succeed; on failure it is never
				// added, so a retry is allowed.
				this.pendingBackups.Add(path);
			}
			catch (Exception ex)
			{
				// The path is stripped from the message because it is already in the subject;
				// removing the leftover empty quotes cleans up text that had the path in quotes.
				string details = ex.Message.Replace(path, "").Replace("\"\" ", "");

				AlertProblemFolders(path, String.Format("Unable to add folder {0} to backup. ", path), details);

				Tracer.FormatIf(Tracer.MONITOR,
					"Unable to add folder={0} possibly because {1}", path, ex.ToString());
				// If the monitor was created but the subscribe failed, the monitor is removed
				// again so no empty monitor is left on the appliance.
				if (shareInfo != null) userSession.DeleteMonitor(shareInfo.MonitorID);
				shareInfo = null;
			}
			return shareInfo;
		}

		/// <summary>
		/// Whether a folder contains a backed-up (non archived) subscription.
		/// </summary>
		/// <param name="path">Folder path.</param>
		/// <returns>True if the path is explicitly represented by a subscription.</returns>
		public bool IsMonitored( string path )
		{
			foreach(Monitor monitor in AttachedMonitors)
			{
				foreach(Subscription sub in monitor.Subscriptions)
				{
					if (sub.LocalPath == path)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Whether the path is watched by any subscription or sub-subscription.
		/// </summary>
		/// <param name="path">Path to file or folder.</param>
		/// <returns>True if the path is watched.</returns>
		public bool IsWatched( string path )
		{
			return SubForPath( path ) != null;
		}

		/// <summary>
		/// Obtain the Subscription that contains <paramref name="path"/>.
		/// </summary>
		/// <param name="path">Folder or file path.</param>
		/// <returns>Subscription that contains the path, or null.</returns>
		public Subscription SubForPath(string path)
		{
			foreach(Monitor monitor in Monitors)
			{
				foreach(Subscription sub in monitor.Subscriptions)
				{
					// Archive subscriptions are skipped, so a path found only in an archive counts
					// as unwatched.
					if (sub.Type != SubscriptionType.Archive &&
						sub.GetRelPath(path) != null)
					{
						return sub;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the Monitor with a subscription matching a local folder path.
		/// </summary>
		/// <param name="path">Local folder path.</param>
		/// <returns>Monitor if found; otherwise null.</returns>
		public Monitor GetMonitor(string path)
		{
			foreach(Monitor monitor in AttachedMonitors)
			{
				foreach(Subscription sub in monitor.Subscriptions)
				{
					if (sub.LocalPath == path)
						return monitor;
				}
			}
			return null;
		}

		/// <summary>
		/// Debugging event.
		/// </summary>
		private event RemoteEventHandler MonEventDebug;

		/// <summary>
		/// Subscribes to monitor events.
		/// </summary>
		public event RemoteEventHandler MonEvent
		{
			add
			{
				this.MonEventDebug += value;
				Tracer.FormatIf(Tracer.DIAGNOSTIC,
						"FileSharing#MonEvent Added {0}#{1}[{2}]",
						value.Target.GetType().Name, value.Method.Name, value.Target.GetHashCode());
			}
			remove
			{
				this.MonEventDebug -= value;
				Tracer.FormatIf(Tracer.DIAGNOSTIC,
						"FileSharing#MonEvent Removed {0}#{1}[{2}]",
						value.Target.GetType().Name, value.Method.Name, value.Target.GetHashCode());
			}
		}

		/// <summary>
		/// Raises the monitor event.
		/// </summary>
		/// <param name="mon">Monitor.</param>
		/// <param name="monEvent">Event.</param>
		protected void OnMonEvent(Monitor mon, MonEvents monEvent)
		{
			if (Tracer.DIAGNOSTIC)
			{
				Tracer.Format("FileSharing#OnMonEvent[{0}] for monitor \"{1}\"   Call stack:\n{2}",
					monEvent, mon, new StackTrace());
			}
			if (this.MonEventDebug != null)
			{
				// Handlers get the monitor and the event kind as the two items in Args, in that
				// order.
				this.MonEventDebug(new RemoteEventArgs(this, "MonEvent", new object[] { mon, monEvent }));
			}
		}

		/// <summary>
		/// Preferred notification to monitor shares.
		/// </summary>
		public event RemoteEventHandler ShareEvent;

		/// <summary>
		/// Raises the share event.
		/// </summary>
		protected void OnShareEvent( ShareInfo info )
		{
			if (this.ShareEvent != null)
			{
				this.ShareEvent(new RemoteEventArgs(this, "ShareEvent", new object[] { info }));
			}
		}

		/// <summary>
		/// Preferred notification of subscribed event.
		/// </summary>
		public event RemoteEventHandler SubscriptionEvent;

		/// <summary>
		/// Raises the shared event.
		/// </summary>
		protected void OnSubscriptionEvent( SubscriptionInfo info )
		{
			if (this.SubscriptionEvent != null)
			{
				this.SubscriptionEvent(new RemoteEventArgs(this, "SubscriptionEvent", new object[] { info }));
			}
		}

		/// <summary>
		/// Preferred notification of sync events.
		/// </summary>
		public event RemoteEventHandler SyncProgressEvent;

		/// <summary>
		/// Raises the shared event.
		/// </summary>
		protected void OnSyncProgressEvent()
		{
			if (this.SyncProgressEvent != null)
			{
				this.SyncProgressEvent(new RemoteEventArgs(this, "SyncProgressEvent", null));
			}
		}

		/// <summary>
		/// Preferred notification of appliance events.
		/// </summary>
		public event RemoteEventHandler ApplianceInfo;

		/// <summary>
		/// Raises the appliance event.
		/// </summary>
		protected void OnApplianceInfo(ApplianceInfo info)
		{
			if (info != null)
			{
				// Availability is true only while the appliance reports free disk space above
				// zero; a null info leaves it unchanged.
				IsAvailable = info.DiskFree > 0;
				if (this.ApplianceInfo != null)
				{
					this.ApplianceInfo(new RemoteEventArgs(this, "ApplianceInfo", new object[] { info }));
				}
			}
		}

		/// <summary>
		/// Event handler for instructions to clear alert.
		/// </summary>
		public event RemoteEventHandler ClearAlert;

		/// <summary>
		/// Raises the ClearAlert event.
		/// </summary>
		protected void OnClearAlert(AlertInfo info)
		{
			if (this.ClearAlert != null)
			{
				this.ClearAlert(new RemoteEventArgs(this, "ClearAlert", new object[] { info }));
			}
		}

		/// <summary>
		/// Event for new client.
		/// </summary>
		public event RemoteEventHandler NewClient;

		/// <summary>
		/// Raises the NewClient event.
		/// </summary>
		protected void OnNewClient(ClientInfo client)
		{
			if (this.NewClient != null)
			{
				this.NewClient(new RemoteEventArgs(this, "NewClient", new object[] {client}));
			}
		}

		/// <summary>
		/// Event for new user.
		/// </summary>
		public event RemoteEventHandler NewUser;

		/// <summary>
		/// Raises the NewUser event.
		/// </summary>
		protected void OnNewUser(UserInfo user)
		{
			if (this.NewUser != null)
			{
				this.NewUser(new RemoteEventArgs(this, "NewUser", new object[] {user}));
			}
		}

		/// <summary>
		/// Event for new mapping.
		/// </summary>
		public event RemoteEventHandler NewMapping;

		/// <summary>
		/// Raises the NewMapping event.
		/// </summary>
		protected void OnNewMapping(UserInfo user)
		{
			if (this.NewMapping != null)
			{
				this.NewMapping(new RemoteEventArgs(this, "NewMapping", new object[] {user}));
			}
		}

		/// <summary>
		/// Find a subscription that matches the incomplete information in the subscription info.
		/// </summary>
		/// <param name="info">Subscription information.  ID must be valid.</param>
		/// <returns>The subscription if found; otherwise null.</returns>
		private Subscription FindSubscription(SubscriptionInfo info)
		{
			Monitor monitor = this.monitors[info.MonitorID] as Monitor;
			if (monitor != null)
			{
				foreach(Subscription sub in monitor.Subscriptions)
				{
					// Matching relies on SubscriptionInfo.Equals on the whole info, not only the
					// ID.
					if (sub.Info.Equals(info)) return sub;
				}
			}
			return null;
		}

		/// <summary>
		/// Find a monitor that contains a subscription.
		/// </summary>
		/// <param name="subId">Subscription ID.</param>
		/// <returns>The Monitor that contains the subscription, if any; otherwise null.</returns>
		private Monitor FindMonitor(string subId)
		{
			foreach(Monitor monitor in this.Monitors)
			{
				foreach(Subscription sub in monitor.Subscriptions)
				{
					if (sub.Info.ID == subId) return monitor;
				}
			}
			return null;
		}

		// update the problem files list if something has changed
		private void AlertProblemFiles()
		{
			// A null problem list counts as zero problems, which clears any existing alert.
			int numProblems = mover.ProblemFiles == null ? 0 : mover.ProblemFiles.NumFiles;
			lock (this)
			{
				AlertInfo m_alertInfo = alerts.GetAlert("FileSharing.ProblemFiles");
				if (numProblems == 0)
				{
					if (m_alertInfo != null) alerts.ClearAlert(m_alertInfo);
				}
				else if (numProblems > 0)
				{
					// An existing alert object is posted again unchanged, so its count is only the
					// one it was created with.
					if (m_alertInfo == null) m_alertInfo = new AlertInfo("FileSharing.ProblemFiles", AlertType.Class, numProblems);
					alerts.PostAlert(m_alertInfo);
				}
			}
		}

		// post alert when a folder has a problem
		private void AlertProblemFolders(string path, string subject, string details)
		{
			lock (this)
			{
				AlertInfo m_alertInfo = alerts.GetAlert("FileSharing.ProblemFolder");
				// Only one problem-folder alert exists; when one is already present it is posted
				// again with its first path and details, and only the activity log gets the new
				// subject.
				if (m_alertInfo == null) m_alertInfo = new AlertInfo("FileSharing.ProblemFolder", AlertType.Class, path, details);
				alerts.PostAlert(m_alertInfo);
				activity.QueueLog("FileSharing.BackupError", subject, details);
			}
		}

		/// <summary>
		/// Dispose monitor.
		/// </summary>
		/// <param name="monitor">Monitor.</param>
		private void DeleteMonitor(Monitor monitor)
		{
			Tracer.TraceIf(Tracer.SHARING, String.Format("FileSharing.DeleteMonitor called") );
			// The handler is removed before the dictionary entry, so the removed monitor raises no
			// more events through this class.
			monitor.MonEvent -= this.monEventHandler;
			lock(this)
			{
				this.monitors.Remove(monitor.MonId);
			}
			OnMonEvent(monitor, MonEvents.Delete);
		}

		/// <summary>
		/// Update the list of monitors and subscriptions.
		/// </summary>
		private bool UpdateMonitors()
		{
			try
			{
				ArrayList monitorInfos = slurpee.Client.ListMonitors();
				if (monitorInfos != null)
				{
					// master monitors
					Hashtable activeMonitors = new Hashtable(monitorInfos.Count);
					foreach(Hashtable monitorHash in monitorInfos)
					{
						MonitorInfo monitorInfo = new MonitorInfo(monitorHash);
						// An existing monitor keeps its object and subscriptions and only gets new
						// info, so handlers stay attached.
						Monitor exists = this.monitors[monitorInfo.ID] as Monitor;
						if (exists == null)
						{
							exists = new Monitor(monitorInfo);
							lock(this)
							{
								this.monitors[exists.MonId] = exists;
							}
							exists.MonEvent += this.monEventHandler;
							OnMonEvent(exists, MonEvents.Add);
						}
						else
						{
							exists.Info = monitorInfo;
						}
						activeMonitors[exists.MonId] = exists;
					}

					// remove unknown monitors
					// copy to prevent collection modified error (updates will be detected later)
					ArrayList monitors = new ArrayList(this.Monitors);
					foreach (Monitor monitor in monitors)
					{
						if (activeMonitors[monitor.MonId] == null)
						{
							DeleteMonitor(monitor);
						}
					}

					// client mappings
					ArrayList mappingInfos = slurpee.Client.ListClientSubscriptions();
					if (mappingInfos != null)
					{
						foreach(Hashtable mappingHash in mappingInfos)
						{
							SubscriptionInfo subscriptionInfo = new SubscriptionInfo(mappingHash);
							Monitor attach = this.monitors[subscriptionInfo.MonitorID] as Monitor;
							// A subscription whose monitor is unknown is reported and skipped; the
							// rest still attach.
							if (attach != null) attach.Attach(subscriptionInfo);
							else this.Engine.UnexpectedException(new ApplicationException("Monitor " + subscriptionInfo.MonitorID + " is not in master list, but IS in mapped list"));
						}
						// True is returned only when both lists came back; a null subscription
						// list returns false even though monitors were already updated.
						return true;
					}
					else Tracer.TraceIf(Tracer.SHARING, String.Format("Null response returned from ListClientSubscriptions") );
				}
				else Tracer.TraceIf(Tracer.SHARING, String.Format("Null response returned from ListMonitors") );
			}
			catch (Exception ex)
			{
				this.Engine.UnexpectedException(ex);
			}
			return false;
		}

		// polling thread for reporting problem files
		private void ProblemFileReporter()
		{
			try
			{
				Thread.CurrentThread.Name = "FileSharing.ProblemFileReporter";
				Thread.CurrentThread.Priority = ThreadPriority.Normal;
				Thread.CurrentThread.IsBackground = true;
				// Problem files are checked every five seconds for the life of the process.
				const int PollingPeriodMS = 5000;
				while (true)
				{
					try
					{
						this.AlertProblemFiles();
					}
					catch (Exception ioe)
					{
						this.Engine.UnexpectedException(ioe);
					}
					Thread.Sleep(PollingPeriodMS);
				}
			}
			catch(ThreadAbortException abort)
			{
				Engine.BenignException(abort);
			}
			catch(Exception ex)
			{
				this.Engine.UnexpectedException(ex);
			}
		}

		/// <summary>
		/// Thread that checks archive subscriptions for suspension.
		/// </summary>
		private bool watchSuspendRun = false;
		private Thread suspendChecker;
		private void SuspendChecker()
		{
			while(watchSuspendRun)
			{	
				Tracer.FormatIf(Tracer.SHARING, "suspendChecker thread");

				foreach(Monitor monitor in this.AttachedMonitors)
				{
					foreach(Subscription sub in monitor.Subscriptions)
					{
						// Only archive subscriptions are checked for suspension, every ten
						// seconds.
						if (sub.Type == SubscriptionType.Archive) sub.CheckSuspend();
					}
				}
				Thread.Sleep(1000 * 10);  // sleep 10 seconds
			}
		}

		/// <summary>
		/// Thread to track operations that require an update to the unsynched change count.
		/// </summary>
		private Thread changeReporterThread;
		private ManualResetEvent reportEvent;
		private void ChangeReporter()
		{
			Thread.CurrentThread.Name = "FileSharing.ChangeReporter";
			Thread.CurrentThread.Priority = ThreadPriority.Normal;
			Thread.CurrentThread.IsBackground = true;
			while(true)
			{
				try
				{
					// Reset happens before the check, so a Set from GetChanges made while
					// ReportChanges is running stays signalled and the loop runs again at once.
					this.reportEvent.Reset();
					if (this.numToReport > 0) this.ReportChanges();
					// numToReport is cleared only when no GetChanges call arrived meanwhile;
					// GetChanges takes the same lock.
					lock (this.reportEvent)
					{
						if (!this.reportEvent.WaitOne(0, false)) this.numToReport = 0;
					}
					// The timeout means the loop runs at least every five seconds even with no
					// signal, but it only reports when numToReport was set above zero.
					this.reportEvent.WaitOne(5000, true);
				}
				catch(ThreadAbortException abort)
				{
					Engine.BenignException(abort);
				}
				catch(Exception ex)
				{
					this.Engine.UnexpectedException(ex);
				}
			}
		}

		/// <summary>
		/// Report the number of changes remaining to be synchronized.
		/// </summary>
		/// <remarks>This action is triggered by the event MonHandler. This method will only be invoked
		/// on events just prior to idle time.  If a lot of activity is happening, this will keep the
		/// background reporter thread busy.</remarks>
		private void ReportChanges()
		{
			int unsynch = 0;
			// When the mover is fully loaded the count is rebuilt from each watch's own
			// UnsynchCount instead of asking subscriptions for changes; a subscription with no
			// watch adds zero.
			if (this.mover.IsFullyLoaded)
			{
				Tracer.FormatIf(Tracer.SHARING && Tracer.PERIODIC,
					"Withholding changes, mover fully loaded (OpsQueued={0})", this.mover.OpsQueued);
				foreach(Monitor monitor in Monitors)
				{
					foreach(Subscription sub in monitor.Subscriptions)
					{
						unsynch += sub.Watch == null ? 0 : sub.Watch.UnsynchCount;
					}
				}
			}
			else
			{
				// numChanges is passed by ref, so each subscription can take from a shared budget
				// and later subscriptions see what is left. For example, with 10 to report and a
				// first subscription that uses 4, the next starts with 6.
				int numChanges = this.numToReport;
				foreach(Monitor monitor in Monitors)
				{
					foreach(Subscription sub in monitor.Subscriptions)
					{
						unsynch += sub.ReportChanges(ref numChanges);
					}
				}
			}
			// Setting the property, not the field, is what raises SyncProgressEvent and may stamp
			// LastSynchTime.
			UnSynchCount = unsynch;
			Tracer.FormatIf(Tracer.SHARING && Tracer.PERIODIC, "Unsynch count now={0}", UnSynchCount);
		}

		/// <summary>
		/// Assign changes to be reported.
		/// </summary>
		/// <param name="numChanges">Number to report.</param>
		/// <remarks>This must be used instead of the property because reading the schema subscription is
		/// a remote call, which would cause deadlock if initiated from a monitor event.</remarks>
		public void GetChanges(int numChanges)
		{
			Tracer.FormatIf(Tracer.SHARING && Tracer.PERIODIC, "GetChanges({0})", numChanges);
			// This only records the number and wakes the reporter thread; the real counting runs
			// on ChangeReporter so no remote call is made from inside a monitor event.
			lock (this.reportEvent)
			{
				this.numToReport = numChanges;
				this.reportEvent.Set();
			}
		}

		/// <summary>
		/// Emitted from CP when a share has been changed.
		/// </summary>
		/// <param name="info">The share info.</param>
		public void SetShareInfo(ShareInfo info)
		{
			Tracer.TraceIf(Tracer.SHARING, "SetShareInfo called, shareInfo=", info);
			OnShareEvent(info);

			// check if archive disabled
			Monitor monitor = null;
			Subscription sub = null;
			foreach(Monitor m in Monitors)
			{
				if (m.MonId == info.MonitorID)
				{
					monitor = m;
					foreach(Subscription s in monitor.Subscriptions)
					{
						if (s.Info.ShareID == info.ID)
						{
							sub = s;
							break;
						}
					}
					break;
				}
			}
			// Only internal shares on non-archive subscriptions change the watch state; other
			// share updates only raise ShareEvent.
			if (info.ShareType == ShareType.Internal && sub != null && sub.Type != SubscriptionType.Archive)
			{
				if ((info.Action == InfoAction.Delete) && (monitor != null))
				{
					monitor.Unsubscribe(sub);
				}

				// check if watch should be enabled
				if ((info.SharePermission & (SharePermission.Owner | SharePermission.List)) != 0 &&
					(sub.shareInfo.SharePermission & (SharePermission.Owner | SharePermission.List)) == 0)
				{
					sub.shareInfo = info;
					sub.StartWatching();
				}

				// check if watch should be disabled
				if ((info.SharePermission & (SharePermission.Owner | SharePermission.List)) == 0 &&
					(sub.shareInfo.SharePermission & (SharePermission.Owner | SharePermission.List)) != 0)
				{
					sub.shareInfo = info;
					if (sub.Type == SubscriptionType.Backup)
					{
						// backup folder - revert to temp change only
						sub.Watch.StartedTemp = true;
					}
					else
					{
						// sync folder - delete everything
						sub.Stop();
						sub.Watch.Stop();
					}
				}
			}
		}

		/// <summary>
		/// Emitted from CP when a subscription has been changed.
		/// </summary>
		/// <param name="info">The subscription info.</param>
		public void SetSubscriptionInfo(SubscriptionInfo info)
		{
			Tracer.TraceIf(Tracer.SHARING, "SetSubscriptionInfo called, subscriptionInfo=", info);
			// Notices for other clients are ignored before anything is changed.
			if (info.ClientID != this.slurpee.ClientId)
			{
				Tracer.FormatIf(Tracer.SHARING,
					"Received SetSubscriptionInfo for different clientID={0}, subscriptionInfo={1}",
					this.slurpee.ClientId, info);
				return;
			}

			Monitor monitor = this.monitors[info.MonitorID] as Monitor;
			if (monitor == null)
			{
				Tracer.FormatIf(Tracer.SHARING,
					"No Monitor {0} for subscription {1}; ignoring event", info.MonitorID, info.ID);
				return;
			}

			// if we are backing this folder up on this client, remove it from the pending list.
			this.pendingBackups.Remove(info.LocalPath);

			Subscription sub = this.FindSubscription(info);

			// if it isn't in the list, there is not much to do
			if (sub == null && info.Action == InfoAction.Modify) return;

			// If something is turing off a backup share in the engine (due to no free space for instance)
			// make sure that the temp indicator is also turned off
			if (sub !=  null && info.Action == InfoAction.Modify && info.Type == SubscriptionType.Sync
				&& sub.Type == SubscriptionType.Backup && sub.Watch != null && sub.Watch.StartedTemp)
				sub.Watch.Stop();

			switch (info.Action)
			{
				case InfoAction.Create:
				case InfoAction.Modify:
					if (sub != null)
					{
						sub.Attach();
						sub.Info = info;
					}
					else
					{
						// The local folder is created first so the new subscription has a
						// directory to attach to.
						if (!System.IO.Directory.Exists(info.LocalPath)) System.IO.Directory.CreateDirectory( info.LocalPath );
						monitor.Attach(info);
						if ( info.State == SubscriptionState.Pending ) slurpee.Client.RequestSynchronization();
					}
					break;
				case InfoAction.Delete:
					if (sub != null) monitor.Unsubscribe(sub);
					break;
				default:
					// Unknown actions return without raising SubscriptionEvent.
					return;
			}
			OnSubscriptionEvent(info);
		}

		/// <summary>
		/// Emitted from CP when a client is created.
		/// </summary>
		/// <param name="client">The client.</param>
		public void ClientCreated(ClientInfo client)
		{
			Tracer.TraceIf(Tracer.SHARING, "ClientCreated called, client=", client);
			// Duplicates are skipped but the event is always raised, so the UI is told even of a
			// known client.
			if (!this.slurpee.KnownClients.Contains(client))
			{
				this.slurpee.KnownClients.Add(client);
			}
			OnNewClient(client);
		}

		/// <summary>
		/// Called when a LocalUser is created
		/// </summary>
		/// <param name="user"></param>
		public void LocalUserCreated(UserInfo user)
		{
			Tracer.TraceIf(Tracer.SHARING, "LocalUserCreated called, user=", user);
			if (!this.slurpee.KnownLocalUsers.Contains(user))
			{
				this.slurpee.KnownLocalUsers.Add(user);
			}
			OnNewUser(user);
		}

		/// <summary>
		/// Called when a RemoteUser is created
		/// </summary>
		/// <param name="user"></param>
		public void RemoteUserCreated(UserInfo user)
		{
			Tracer.TraceIf(Tracer.SHARING, "RemoteUserCreated called, user=", user);
			if (!this.slurpee.KnownRemoteUsers.Contains(user))
			{
				this.slurpee.KnownRemoteUsers.Add(user);
			}
			OnNewMapping(user);
		}

		/// <summary>
		/// Receive notification that a monitor has been deleted.
		/// </summary>
		/// <param name="monitorID">Monitor ID.</param>
		public void MonitorDeleted(string monitorID)
		{
			Tracer.FormatIf(Tracer.SHARING, "MonitorDeleted called\n monId={0}", monitorID);
			Monitor monitor = this.monitors[monitorID] as Monitor;
			if (monitor != null)
			{
				monitor.Destroy();
				monitor.MonEvent -= this.monEventHandler;
				lock(this)
				{
					this.monitors.Remove(monitor.MonId);
				}
				OnMonEvent(monitor, MonEvents.Delete);
			}
		}

		/// <summary>
		/// Report list of files from server to client.
		/// Used in response to GetFileList.
		/// </summary>
		/// <param name="monitorID">Monitor ID.</param>
		/// <param name="relpath">Relative path.</param>
		/// <param name="token">Content token.</param>
		/// <param name="list">List of files.</param>
		public void FileList(string monitorID, string relpath, string token, ArrayList list)
		{
			Monitor monitor = this.monitors[monitorID] as Monitor;
			if (monitor != null)
			{
				Tracer.FormatIf(Tracer.SHARING, "FileList called\n mon={0}, relpath={1}, files={2}", monitor.Info.Name, relpath, list);
				monitor.FileList(relpath, token, list);
			}
			else
			{
				Tracer.FormatIf(Tracer.SHARING, "FileList called with invalid monitorID={0} (relpath={1}), ignoring.",
					monitorID, relpath);
			}
		}

		/// <summary>
		/// Invoked when file changed or is created.
		/// </summary>
		/// <param name="subscriptionId">Subscription ID.</param>
		/// <param name="relpath">Relative path.</param>
		/// <param name="fileAttributes">Attributes.</param>
		/// <param name="liaisonUrl">URL of liaison.</param>
		public void FilePut(string subscriptionId, string relpath, Hashtable fileAttributes, string liaisonUrl)
		{
			// This fixed relpath is sent straight to the mover as a download and skips the monitor
			// lookup and the leading-slash trim.
			if ("EC8EBDA0-93D7-4A02-9C28-AB6214CBA031" == relpath)
			{
				FileOp fileOp = FileOp.Download(subscriptionId, liaisonUrl, fileAttributes, relpath);
				this.mover.QueueFileOp(fileOp);
			}
			else
			{
				Monitor monitor = FindMonitor(subscriptionId);
				if (monitor != null)
				{
					// Paths arrive with leading slashes; they are trimmed so they work as relative
					// paths, and a null becomes empty.
					if (relpath == null) relpath = String.Empty;
					else relpath = relpath.TrimStart('/');
					monitor.FilePut(subscriptionId, relpath, fileAttributes, liaisonUrl);
				}
			}
		}

		/// <summary>
		/// The given files were completed by the client.
		/// </summary>
		/// <param name="monitorID">Monitor that contains a file.</param>
		/// <param name="list">List of hashtables for FileConfirmInfo objects.</param>
		public void SetCompletedFiles(string monitorID, ArrayList list)
		{
			// monitorID is not used; each entry carries its own monId.
			SetCompletedFiles( list );
		}

		/// <summary>
		/// The given files were completed by the client.
		/// </summary>
		/// <param name="list">List of hashtables that represent FileConfirmInfo objects.</param>
		public void SetCompletedFiles(ArrayList list)
		{
			Tracer.TraceIf(Tracer.SYNC_CHANGE, "SetCompletedFiles, Files=", list);
			foreach(Hashtable h in list)
			{
				Monitor monitor = this.monitors[h["monId"]] as Monitor;
				if (monitor != null) monitor.ConfirmChange(new FileConfirmInfo(h));
			}
		}

		/// <summary>
		/// Invoked when file was changed on the server, and needs to be fetched from the versioning system.
		/// </summary>
		/// <param name="subscriptionId">Subscription ID.</param>
		/// <param name="relpath">Relative path.</param>
		public void FileGet(string subscriptionId, string relpath, string liaisonUrl)
		{
			Monitor monitor = FindMonitor(subscriptionId);
			if (monitor != null)
			{
				monitor.FileGet(subscriptionId, relpath, liaisonUrl);
			}
		}

		/// <summary>
		/// Invoked when multiple files were changed on the server, and need to be fetched from the versioning system.
		/// </summary>
		/// <param name="list">Arraylist of hashtables</param>
		public void FilesGet(ArrayList list)
		{
			foreach (Hashtable h in list)
			{
				FileGet(h["subscriptionId"] as string, h["relPath"] as string, h["liaisonUrl"] as string);
			}
		}

		/// <summary>
		/// Invoked when multiple file have been changed or created.
		/// </summary>
		/// <param name="list">Arraylist of hashtables.</param>
		public void FilesPut(ArrayList list)
		{
			foreach(Hashtable h in list)
			{
				FilePut( h["subscriptionId"] as string,
					h["relPath"] as string,
					h["fileAttributes"] as Hashtable,
					h["liaisonUrl"] as string);
			}
		}

		/// <summary>
		/// Invoked when server has new information about appliance status.
		/// </summary>
		/// <param name="info">Appliance information.</param>
		public void SetApplianceInfo( ApplianceInfo info )
		{
			OnApplianceInfo(info);
		}

		/// <summary>
		/// Invoked when a file or folder needs its attributes changed.
		/// </summary>
		/// <param name="monitorID">Monitor that is subscribed to the file.</param>
		/// <param name="relpath">Relative path to item.</param>
		/// <param name="fileAttributes">File attributes.</param>
		public void FileSetAttrs(string monitorID, string relpath, Hashtable fileAttributes)
		{
			Monitor monitor = this.monitors[monitorID] as Monitor;
			if (monitor != null) monitor.FileSetAttrs(relpath, fileAttributes);
		}

		/// <summary>
		/// Delete a file outside a subscription process.
		/// </summary>
		/// <param name="subscriptionId">Subscription that contains the file.</param>
		/// <param name="relpath">Path relative to monitor/subscription.</param>
		public void FileDelete(string subscriptionId, string relpath)
		{
			// The short form passes a zero timestamp and no confirmation cookie.
			FileDelete(subscriptionId, relpath, 0, null);
		}

		/// <summary>
		/// Delete a file outside a subscription process.
		/// </summary>
		/// <param name="subscriptionId">Subscription that contains the file.</param>
		/// <param name="relpath">Path relative to monitor/subscription.</param>
		/// <param name="confirmationCookie">Cookie to be returned to SetCompletedFiles.</param>
		public void FileDelete(string subscriptionId, string relpath, int timestamp, Hashtable confirmationCookie)
		{
			Monitor monitor = FindMonitor(subscriptionId);
			if (monitor != null)
			{
				monitor.FileDelete(subscriptionId, relpath, timestamp, confirmationCookie);
			}
		}

		/// <summary>
		/// Dump the client's alert list.
		/// </summary>
		/// <param name="alerts">List of AlertInfo hashtables.</param>
		public void SetAlertList(ArrayList alerts)
		{
			foreach(Hashtable h in alerts)
			{
				// A bulk alert list is posted without logging each alert.
				SetAlertInfoInternal(new AlertInfo(h), false);
			}
		}

		/// <summary>
		/// Receive notification that a new monitor is available on this client.
		/// </summary>
		/// <param name="monitorInfo">MonitorInfo.</param>
		public void MonitorAvailable(MonitorInfo monitorInfo)
		{
			Tracer.FormatIf(Tracer.SHARING, "MonitorAvailable called\n monId={0}\n name={1}",
				monitorInfo.ID, monitorInfo.Name);
			Monitor exists = this.monitors[monitorInfo.ID] as Monitor;
			if (exists == null)
			{
				exists = new Monitor(monitorInfo);
				lock(this)
				{
					this.monitors[exists.MonId] = exists;
				}
				exists.MonEvent += this.monEventHandler;
				OnMonEvent(exists, MonEvents.Add);
			}
			else
			{
				// A monitor already present is kept as is and the call is reported.
				this.Engine.UnexpectedException(new ApplicationException("Redundant MonitorAvailable call"));
			}
		}

		/// <summary>
		/// Post a new alert onto the local queue. If it already exists, set it to the new state.
		/// </summary>
		/// <param name="info">Alert information.</param>
		public void SetAlertInfo(AlertInfo info)
		{
			SetAlertInfoInternal(info, true);
		}

		/// <summary>
		/// Post a new alert onto the local queue. If it already exists, set it to the new state.
		/// </summary>
		/// <param name="info">Alert information.</param>
		private void SetAlertInfoInternal(AlertInfo info, bool log)
		{
			// Singleton and class alerts take their class ID as the id, so a repeat replaces the
			// earlier one; other alerts get a new GUID each time and are never merged.
			if (info.AlertType == AlertType.Singleton || info.AlertType == AlertType.Class)
				info["id"] = info.ClassID;
			else info["id"] = Guid.NewGuid().ToString();

			// A failure while logging is reported but does not stop the alert from being posted.
			try
			{
				if (log && Engine.GetEngine().Config.Get("LogIncomingAlerts", true))
				{
					Hashtable h = (Hashtable) info;
					Engine.GetEngine().LogEvent( Engine.LogType.Info, this.Name,
						String.Format("Alert received: {0}'", Tracer.ToString( h, 2 )));
				}
			}
			catch (Exception ex)
			{
				Engine.GetEngine().UnexpectedException(ex);
			}

			this.alerts.PostAlert(info);
		}
	}

}
