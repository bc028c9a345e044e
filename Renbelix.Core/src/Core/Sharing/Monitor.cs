/*
 * Represents one sharing monitor on the client. It keeps the monitor's subscriptions and a lazily
 * created Viewer, and it forwards file operations and confirmations to the matching subscription.
 * Subscriptions sit in a synchronized list, and readers take a copied array from the Subscriptions
 * property, so callers can remove entries while looping. Server-facing steps go through the
 * Slurpee entity's client. Attach, Unsubscribe and CheckSlurpee raise MonEvents to the registered
 * handlers. Several public entry points report exceptions to the engine instead of rethrowing
 * them.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

using Renbelix.Protocol;
using Renbelix.Core;
using Renbelix.Core.Server;
using Renbelix.Core.XmlRpc;
using Renbelix.Core.Activity;

namespace Renbelix.Core.Sharing {
	public delegate void MonEventHandler(Monitor monitor, MonEvents monEvent);
	/// <summary>
	/// Several names are aliases that share a value: RestoringStarted equals Attach (0),
	/// RestoringFinished equals Detach (1), BeginScan equals Start (4), Add, EndScan and Create all
	/// equal 5, and EndedBackup equals Delete (6), so a handler cannot tell aliased events apart.
	/// </summary>
	public enum MonEvents { Attach=0, Detach, Close, Stop, Start, Create, Delete, Add = Create,
		RestoringStarted = Attach, RestoringFinished = Detach, BeginScan = Start, EndScan = Create, EndedBackup = Delete };

	public class Monitor : MarshalByRefObject {
		// the event registries
		private event MonEventHandler monEventHandlers;

		// private members
        private Slurpee slurpee;
		private ActivityMonitor activity;
		private MonitorInfo _info;
		/// <summary>
		/// Becomes null after Destroy, or after CheckSlurpee finds the monitor missing; reach it
		/// through GetViewer, which recreates it.
		/// </summary>
		private Viewer viewer;
		/// <summary>
		/// Set true by Attach; nothing in this class sets it back to false.
		/// </summary>
		private bool _attached;
		// subscriptions - keep all private because SyncRoot is publically exposed
		private ArrayList subscriptions;

		/// <summary>
		/// Reads the Slurpee and ActivityMonitor entities from the engine once; the subscription
		/// list starts empty and is wrapped by ArrayList.Synchronized, so a single Add or Remove
		/// call locks SyncRoot itself.
		/// </summary>
		public Monitor(MonitorInfo info) {
			_info = info;
			_attached = false;
            Engine e = Engine.GetEngine();
            slurpee = (Slurpee)e.GetLocalEntity("Slurpee");
			activity = (ActivityMonitor)Engine.GetEngine().GetLocalEntity("ActivityMonitor");
			viewer = new Viewer();
			subscriptions = ArrayList.Synchronized(new ArrayList());
		}

		public override object InitializeLifetimeService() {
			// this objects lifetime shouldn't be lease based, ie infinite
			return null;
		}

		public override string ToString(){
			return this.Info.Name;
		}

		/// <summary>
		/// The hash follows the monitor ID, so two Monitor objects with the same ID hash alike.
		/// </summary>
		public override int GetHashCode() {
			return this.MonId.GetHashCode();
		}

		/// <summary>
		/// Restores a folder of this monitor to dest: creates a folder share over relpath,
		/// subscribes to that share with Restore type, then asks the Slurpee client to start
		/// synchronizing; any failure is reported to the engine, not thrown.
		/// </summary>
		public void SynchronizeFolder(IUserServlet session, string shareID, string relpath, string dest) {
			Tracer.FormatIf(Tracer.MONITOR, "Monitor.SynchronizeFolder, shareID={0}, relpath={1}, dest={2}", shareID, relpath, dest);
			try {
				ShareInfo si, newShare;
				si = new ShareInfo();
				si.Name = si.ID;
				si.MonitorID = this.MonId;
				si.Relpath = relpath;
				si.ShareType = ShareType.Folder;
				si.SharePermission = (SharePermission.CreatorAdmin | SharePermission.EveryoneWrite);
				si.LocalCreatorID = ((UserSession)session).ID;
				// The returned share, not si, supplies the ID used for the subscription below.
				newShare = session.CreateShare(shareID, si);
				this.Subscribe(session, newShare.ID, dest, SubscriptionType.Restore);
				this.slurpee.Client.RequestSynchronization();
				activity.QueueLog("Monitor.RestoreFolderAs", Path.Combine(this.Info.Name, relpath), dest);
			}
			catch(Exception ex) {
                Engine.GetEngine().UnexpectedException(ex);
			}
		}

		/// <summary>
		/// Each element is cast to Hashtable by the foreach, so an element of another type throws
		/// InvalidCastException.
		/// </summary>
		public void ConfirmChanges(ArrayList list) {
			foreach(Hashtable fileInfo in list)
				ConfirmChange(new FileConfirmInfo(fileInfo));
		}

		public void ConfirmChange(FileConfirmInfo info) {
			foreach(Subscription sub in this.Subscriptions) {
				// Only the first subscription with a matching ID gets the confirmation; if none
				// matches, it is dropped without notice.
				if(sub.Info.ID.Equals(info.SubscriptionID)){
					sub.ConfirmChange(info);
					break;
				}
			}
		}
	
		/// <summary>
		/// Adds no entry to the local list; the Subscription object there is created by Attach.
		/// </summary>
		internal void Subscribe(IUserServlet userSession, string shareID, string path, SubscriptionType type) {
			Tracer.FormatIf(Tracer.MONITOR, "Monitor[{0}].Subscribing({3}) \"{1}\" to \"{2}\"", this.MonId, this.Info.Name, path, type);
// interject the monitor ID into the sub info
			SubscriptionInfo si = new SubscriptionInfo(this.MonId, shareID, path);
			si.Type = type;

			si = userSession.Subscribe(si);
		}

		/// <summary>
		/// Removal under SyncRoot comes before Destroy, so readers of Subscriptions stop seeing the
		/// entry before it is torn down; Detach is raised afterward.
		/// </summary>
		public void Unsubscribe(Subscription sub) {
			try {
				Tracer.FormatIf(Tracer.MONITOR, "Monitor.Unsubscribing {0}[{1}]", sub.Info.ID, this.Info);

				lock (subscriptions.SyncRoot) { subscriptions.Remove(sub); }

				sub.Destroy();
				OnMonEvent(MonEvents.Detach);
			}
			catch (Exception ex) {
				Engine.GetEngine().UnexpectedException(ex);
			}
		}

		public Viewer GetViewer() {
			// Locks this instance because Destroy and CheckSlurpee can set viewer to null; a new
			// Viewer is made on demand.
			lock (this) { if (null == viewer)  viewer = new Viewer(); }
			return viewer;
		}
	
		/// <summary>
		/// The loop walks a copy taken from Subscriptions, so Unsubscribe removing entries from the
		/// live list does not disturb enumeration.
		/// </summary>
		public void CancelRestores() {
			// loop through all our restore subscriptions
			foreach(Subscription sub in this.Subscriptions) {
				if(sub.Type == SubscriptionType.Restore) {
					Tracer.FormatIf(Tracer.MONITOR, "Cancelling restore {0}[{1}]", sub.Info.ID, this.Info);

					// unsubscribe thereby causing the subscription to be destroyed
					Unsubscribe(sub);
					// inform the server that we want to unsubscribe too
					slurpee.Client.Unsubscribe(sub.Info.ID);
				}
			}
		}

		public MonitorInfo Info { get { return _info; } set { _info = value; } }
		public bool Attached { get { return _attached; } }
		/// <summary>
		/// The snapshot is copied under SyncRoot; changing the returned array does not affect the
		/// monitor's list.
		/// </summary>
		public Subscription [] Subscriptions { 
			get { 
				lock (subscriptions.SyncRoot) {
					Subscription[] subs = new Subscription[subscriptions.Count];
					subscriptions.CopyTo(subs);
					return subs;
				} // lock
			} // get
		}
		// convenience property
			public string MonId { get { return _info.ID; } }
		/// <summary>
		/// True as soon as any subscription of type Restore is present.
		/// </summary>
		public bool IsRestoring { get { foreach(Subscription sub in this.Subscriptions) if(sub.Type == SubscriptionType.Restore) return true; return false; } }

		/// <summary>
		/// The Synchronized accessors lock on this instance, the same lock GetViewer takes.
		/// </summary>
		internal event MonEventHandler MonEvent  {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { monEventHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { monEventHandlers -= value; }
		}
	
		/// <summary>
		/// Handlers run on the calling thread; with Tracer.DIAGNOSTIC on, each event also traces
		/// the full call stack.
		/// </summary>
		protected void OnMonEvent(MonEvents monEvent) {
			if (Tracer.DIAGNOSTIC) Tracer.Format("Monitor#OnMonEvent[{0}] for monitor \"{1}\"   Call stack:\n{2}", monEvent, this, new StackTrace());
			if(monEventHandlers != null)	monEventHandlers(this, monEvent);
		}

		/// <summary>
		/// Adds the new Subscription to the list before attaching it, then marks the monitor
		/// attached and raises Attach.
		/// </summary>
		internal void Attach(SubscriptionInfo sub) {
			Tracer.FormatIf(Tracer.MONITOR, "Monitor.Attach called for {0} subscription {1}", sub.Type, sub.LocalPath);
			Subscription subscription = new Subscription(sub);
			this.subscriptions.Add(subscription);
			subscription.Attach();
			this._attached = true;
			OnMonEvent(MonEvents.Attach);
		}

		/// <summary>
		/// Holding SyncRoot across destroy and clear keeps Attach's synchronized Add out until the
		/// list is empty; the Subscriptions property re-enters the same lock, which Monitor locks
		/// allow.
		/// </summary>
		internal void Destroy() {
			Tracer.FormatIf(Tracer.MONITOR, "Monitor[{0}].Destroy called", Info.Name);
			if (viewer != null) { viewer.ClearFilter(); viewer = null; }
		
			lock(subscriptions.SyncRoot) {
				foreach(Subscription subscription in this.Subscriptions)
					subscription.Destroy();
			
				subscriptions.Clear();
			} // lock
		}
	
		public void SaveFolderAs(IUserServlet session, string shareID, string relpath, string dest) {
			this.SynchronizeFolder(session, shareID, relpath, dest);
		}
	
		/// <summary>
		/// CheckSlurpee throws when disconnected or when the monitor is gone; each exception is
		/// reported and the result is false, so false can also mean the check failed.
		/// </summary>
		public bool IsDeleted(string relpath) {
			try {
				CheckSlurpee();
				return slurpee.Client.MonitorIsDeleted(MonId, relpath);
			}
			catch(Exception ex) {
                Engine.GetEngine().UnexpectedException(ex);
			}
			return false;
		}

		public void FileList(string relpath, string token, ArrayList list) {
			Tracer.FormatIf(Tracer.MONITOR, "FileList called\n monId={0}, relpath={1}", MonId, relpath);
			GetViewer().UpdateList(relpath, list);
		}

		/// <summary>
		/// Unlike Unsubscribe, the match is only removed from the list, not destroyed, and no event
		/// is raised; the server unsubscribe is sent even when no local match exists.
		/// </summary>
		internal void SynchronizationDone(SubscriptionInfo info) {
			Tracer.FormatIf(Tracer.SHARING, "SynchronizationDone subId={0}", info.ID);

			Subscription sub = null;
			foreach(Subscription s in Subscriptions) {
				if (s.Info.ID == info.ID) {
					sub = s;
					break;
				} // if
			} // for

			if (sub != null)
				subscriptions.Remove(sub);

			// unsubscribe from the Slurpee server as well.
			slurpee.Client.Unsubscribe(info.ID);
		}

		internal void FileSetAttrs(string relpath, Hashtable fileAttributes) {
			// No subscription is named, so each one that holds the file applies the attributes.
			foreach(Subscription sub in this.Subscriptions)
				sub.FileSetAttrs(relpath, fileAttributes);
		}

		/// <summary>
		/// An unknown subscriptionId makes FindSubscription return null, and the call then throws
		/// NullReferenceException; FileGet and FilePut behave the same.
		/// </summary>
		internal void FileDelete(string subscriptionId, string relpath, int timestamp, Hashtable confirmationCookie) {
			Subscription sub = FindSubscription(subscriptionId);
			sub.FileDelete(relpath, timestamp, confirmationCookie);
		}

		internal void FileGet(string subscriptionId, string relpath, string liaisonUrl) {
			Subscription sub = FindSubscription(subscriptionId);
			sub.FileGet(relpath, liaisonUrl);
		}

		internal void FilePut(string subscriptionId, string relpath, Hashtable fileAttributes, string liaisonUrl) {
			Subscription sub = FindSubscription(subscriptionId);
			sub.FilePut(relpath, fileAttributes, liaisonUrl);
		}

		/// <summary>
		/// Returns the first subscription whose ID equals subId by string value, or null.
		/// </summary>
		private Subscription FindSubscription(string subId) {
			// linear search
			foreach(Subscription sub in this.Subscriptions)
				if (sub.Info.ID == subId)
					return sub;
			return null;
		}

		/// <summary>
		/// Throws SlurpeeNotConnectedException when disconnected, then probes the server with the
		/// root path; a fault with code 2 and the not-found text raises Delete and drops the
		/// viewer, and every XmlRpcException is rethrown.
		/// </summary>
		private void CheckSlurpee() {
			if(!slurpee.IsConnected)
				throw new SlurpeeNotConnectedException();

			try {
				slurpee.Client.MonitorIsDeleted(MonId, "/");
			}
			catch(XmlRpcException ex) {
				// if monitor is not found in the DB, we raise a delete event
				if(ex.faultCode == 2 && ex.faultString.IndexOf("Can't find monitor in DB") >= 0) {
					OnMonEvent(MonEvents.Delete);
					if (viewer != null) { viewer.ClearFilter(); viewer = null; }
				}
				throw(ex);
			}
		} // CheckSlurpee()
	} // class Monitor
} // namespace Renbelix.Core.Sharing
