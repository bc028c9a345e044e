using System;
using System.Collections;
using System.Diagnostics;
using System.ServiceProcess;
using System.Windows.Forms;
using Renbelix.Core;
using Renbelix.Core.Eventing;
using static Renbelix.Core.Invoker;
using Renbelix.Core.Sharing;
using Renbelix.Core.Sharing.Filters;
using Renbelix.Protocol;
using Renbelix.Res;
using Renbelix.Util;

namespace Renbelix.Client.Doc
{
	/// <summary>
	/// This is the node which the user think of as the backup. It can
	/// therefore only have (is) MonNode children.
	/// </summary>
	public class ExploreNode : ENode
	{
		/// <summary>
		/// Serializes the three remote event handlers, so monitor, share and subscription events
		/// never change the children at the same time.
		/// </summary>
		readonly                Object                       eventLock = new Object();
		/// <summary>Coalesces update requests.</summary>
		private	            Coalescer                    updateCoalescer;
		/// <summary>Just a handy reference to the server instance.</summary>
		private             FileSharing                  sharing;

	    /// <summary>
	    /// Returns TRUE if no nodes are allowed by permission, FALSE otherwise.
	    /// </summary>
	    /// <param name="nodes"></param>
	    /// <param name="permission"></param>
	    /// <param name="requireLocalCreator"></param>
	    /// <returns></returns>
	    public bool NoneAllowed(ENode[] nodes, SharePermission permission, bool requireLocalCreator)
		{
			// Each node is checked as its ShareNode: a MonNode is judged by the share that
			// contains it. Any other node type leaves share null, so the call below throws.
			UserInfo localUserInfo = RootNode.Of(this).RenbelixNode.LocalUserInfo;
			foreach(ENode node in nodes)
			{
				ShareNode share = node as ShareNode;
				if(node is MonNode) share = ((MonNode)node).ShareNode;

				// Stops at the first allowed node, so an empty array gives true.
				if(share.Allowed(permission,
					localUserInfo.ClientID,
					localUserInfo.ID,
					requireLocalCreator)
					) return false;
			}
			return true;
		}

		/// <summary>
		/// Returns TRUE if all nodes passed are allowed by permission, FALSE otherwise.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="permission"></param>
		/// <returns></returns>
		public bool AllAllowed(ENode[] nodes, SharePermission permission)
		{
			return AllAllowed(nodes, permission, false);
		}
		
		/// <summary>
		/// Returns TRUE if all nodes passed are allowed by permission, FALSE otherwise.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="permission"></param>
		/// <param name="requireLocalCreator"></param>
		/// <returns></returns>
		public bool AllAllowed(ENode[] nodes, SharePermission permission, bool requireLocalCreator)
		{
			// Same mapping as in NoneAllowed: MonNode children are judged by their owning share.
			UserInfo localUserInfo = RootNode.Of(this).RenbelixNode.LocalUserInfo;
			foreach(ENode node in nodes)
			{
				ShareNode share = node as ShareNode;
				if(node is MonNode) share = ((MonNode)node).ShareNode;

				// Stops at the first refused node, so an empty array gives true.
				if(!share.Allowed(permission,
					localUserInfo.ClientID,
					localUserInfo.ID,
					requireLocalCreator)
					) return false;
			}
			return true;
		}

		/// <summary>
		/// Returns TRUE if at least one of the passed nodes is allowed by permission, FALSE otherwise.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="permission"></param>
		/// <returns></returns>
		public bool SomeAllowed(ENode[] nodes, SharePermission permission)
		{
			return SomeAllowed(nodes, permission, false);
		}
		
		/// <summary>
		/// Returns TRUE if at least one of the passed nodes is allowed by permission, FALSE otherwise.
		/// </summary>
		/// <param name="nodes"></param>
		/// <param name="permission"></param>
		/// <param name="requireLocalCreator"></param>
		/// <returns></returns>
		public bool SomeAllowed(ENode[] nodes, SharePermission permission, bool requireLocalCreator)
		{
			UserInfo localUserInfo = RootNode.Of(this).RenbelixNode.LocalUserInfo;
			foreach(ENode node in nodes)
			{
				ShareNode share = node as ShareNode;
				if (node is MonNode) share = ((MonNode)node).ShareNode;

				// Stops at the first allowed node, so an empty array gives false.
				if (share.Allowed(permission,
					localUserInfo.ClientID,
					localUserInfo.ID,
					requireLocalCreator)
					) return true;
			}
			return false;
		}

		/// <summary>
		/// Determine if it is possible to subscribe to the directory
		///	given.
		/// </summary>
		/// <param name="path">Is the path the subscription should have.</param>
		/// <param name="whyNot">Explains why we cannot subscribe to the directory.</param>
		/// <returns></returns>
		public bool CanSubscribe(string path, out string whyNot)
		{
			// The default reason stays in whyNot when true is returned, so callers must read it
			// only on false.
			whyNot = Resources.GetString("MonitorStatus.UnknownReason");
            MonitorStanding ts = Sharing.TestMonitor(path);
			if (ts.Success) return true;
			if (ts.AlreadyMonitored)
			{
				whyNot = Resources.GetString("MonitorStatus.AlreadyMonitored");
				return false;
			}
            // A folder that holds a monitor, or whose test failed only because a restore is
            // running, still counts as subscribable.
            if (ts.ContainsMonitor || ts.Backup.Reason == BackupReason.Restoring)
			{
				return true;
			}
            FileSystemItem fsi = new FileSystemItem(path);
            // Encrypted or hidden folders are also accepted here, whatever reason the monitor test
            // gave.
            if (fsi.IsEncrypted() || fsi.IsHidden())
            {
                return true;
            }
            whyNot = Resources.GetString(ts.Backup.ResourceName);
			return false;
		}


        /// <summary>
        /// Determine if it is possible to back up the directory
        ///	given.
        /// </summary>
        /// <param name="path">Is the path the backup should have.</param>
        /// <param name="whyNot">Explains why we cannot back up the directory.</param>
        /// <returns></returns>
        public bool CanBackup(string path, out string whyNot)
        {
            whyNot = Resources.GetString("Subscription.UnknownReason");
            // Unlike CanSubscribe, every failed test here returns false, including ContainsMonitor
            // and Restoring.
            MonitorStanding ts = Sharing.TestMonitor(path);
            if (ts.Success) return true;
            if (ts.AlreadyMonitored)
            {
                whyNot = Resources.GetString("MonitorStatus.AlreadyMonitored");
            }
            else if (ts.ContainsMonitor)
            {
                whyNot = Resources.GetString("MonitorStatus.ContainsMonitor");
            }
            else
            {
                whyNot = Resources.GetString(ts.Backup.ResourceName);
            }
            return false;
        }

		/// <summary>
		/// Returns true if is restoring, false otherwise.
		/// </summary>
		/// <param name="nodes"></param>
		/// <returns></returns>
		public bool IsRestoring(ENode[] nodes)
		{
			foreach(ENode node in nodes)
			{
				// Only ShareNode entries are checked; other node types in the array are skipped.
				ShareNode shareNode = node as ShareNode;
				if(shareNode != null && shareNode.IsRestoring)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Cancel restores on selected share nodes.
		/// </summary>
		/// <param name="nodes"></param>
		public void CancelRestores(ENode[] nodes)
		{
			foreach(ENode node in nodes)
			{
				ShareNode shareNode = node as ShareNode;
				// Cancels every restore on the share's monitor, not only those of the selected
				// node.
				if(shareNode != null)
					Invoker.Invoke(new V(shareNode.Monitor.CancelRestores));
			}
		}

		/// <summary>
		/// The explorenode is the hub for all shares.
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="service"></param>
		public ExploreNode(ENode parent, ServiceNode service)
			: base(parent, "ExploreNode")
		{
			IconIndex = Resources.ShellImages.ForSpecial("backup");
			// Requests that arrive within 500 ms are merged into one DoUpdate call.
			updateCoalescer = new Coalescer(new V(DoUpdate), null, 500, true);
			
			// Get the server for events
			sharing = (FileSharing)service.GetServiceEntity("FileSharing");
			Tracer.TraceIf(Renbelix.Core.Tracer.DIAGNOSTIC, "ExploreNode#ctor adding FileSharing event handlers to instance");
			
			// register for events
			EventClient gui = RootNode.Of(this).EventClient;
			// Handlers are registered before the first Update, so share changes that happen during
			// the initial listing still reach this node.
			gui.Register(sharing, "MonEvent", new RemoteEventHandler(sharing_MonEvent));
			gui.Register(sharing, "ShareEvent", new RemoteEventHandler(sharing_ShareEvent));
			gui.Register(sharing, "SubscriptionEvent", new RemoteEventHandler(sharing_SubscriptionEvent));

			// Only queues a coalesced refresh; the children are filled later by DoUpdate.
			Update();
		}

		/// <summary>
		/// Requests a refresh of the shares, coalescing frequent requests.
		/// </summary>
		public override void Update()
		{
			updateCoalescer.Coalesce();
		}

		/// <summary>
		/// Stops pending updates, unregisters from events and detaches all children.
		/// </summary>
		public override void Detach()
		{
			try
			{
				// Pending refreshes are cancelled first, so no queued DoUpdate can add children
				// after they are detached.
				updateCoalescer.Cancel();
				EventClient gui = RootNode.Of(this).EventClient;
				if (gui != null)
					gui.UnregisterAll(this);
				// A child that fails to detach is logged and the loop goes on, so the remaining
				// children are still detached.
				foreach (ENode node in Children)
				{
					try
					{
						node.Detach();
					}
					catch (Exception childEx)
					{
						Engine.BenignException(childEx);
					}
				}
			}
			catch (Exception ex)
			{
				Engine.SuspiciousException(ex);
			}
		}

		/// <summary>
		/// Get the file share for the given path.
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public ShareNode ShareForFilePath(string filePath)
		{
			foreach(ENode node in Children)
			{
				ShareNode n = (ShareNode)node;
				// Returns the first subscribed share whose subscription yields a relative path for
				// the file; shares without a subscription are skipped.
				if(n.Subscribed && n.Subscription.GetRelPath(filePath) != null)
					return n;
			}
			return null;
		}

		/// <summary>
		/// Find the node for the file.
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public ENode ForFilePath(string filePath)
		{
			ShareNode share = ShareForFilePath(filePath);
			if (share != null)
			{
				string rel = share.Subscription.GetRelPath(filePath);
				if (rel != null)
					return share.Folder.forPath("/" + share.Folder.Name + "/" + rel);
			}
			return null;
		}

		/// <summary>
		/// Just a convenience reference to the server entity.
		/// </summary>
		public FileSharing Sharing
		{
			get{ return sharing; }
		}
		/// <summary>
		/// Called from service when an event has happened from a monitor.
		/// </summary>
		/// <param name="args"></param>
		public void sharing_MonEvent(RemoteEventArgs args)
		{
			lock (eventLock)
			{

				Tracer.TraceIf(Renbelix.Core.Tracer.THREADING && Renbelix.Core.Tracer.DETAILED,
					"Entering ExploreNode.sharing_MonEvent");
			
				// Args is an object array holding the monitor and then the event kind.
				Monitor mon = args.Args[0] as Monitor;
				MonEvents action = (MonEvents)args.Args[1];

				if (Tracer.DIAGNOSTIC)
				{
					Tracer.Format("ExploreNode#sharing_MonEvent[{0}] for monitor \"{1}\"   Call stack:\n{2}", action, mon, new StackTrace());
				}
				
				try
				{
					switch (action)
					{
						case MonEvents.RestoringStarted:
						case MonEvents.RestoringFinished:
							// Updated IsAttached/IsRestoring if needed
							foreach(ENode eNode in Children)
							{
								ShareNode shareNode = (ShareNode)eNode;
								if(shareNode.Monitor == mon)
								{
									bool isAttached = false;
									bool isRestoring = false;
									if(shareNode.ShareType == ShareType.FilesBackup)
										isRestoring = mon.IsRestoring;
									foreach(Subscription s in shareNode.Monitor.Subscriptions)
									{
										if(s.Info.Type == SubscriptionType.Initiater) continue;
										if(s.Info.ShareID.Equals(shareNode.ShareID))
										{
											isAttached = true;
											shareNode.Subscription = s;																							
											break;
										}
									}
									shareNode.IsAttached = isAttached;
									shareNode.IsRestoring = isRestoring;
								}
							}
							break;
						case MonEvents.BeginScan:
						case MonEvents.EndScan:
							// Shares created before their monitor was known are linked to it here,
							// matched by MonitorID.
							foreach(ENode eNode in Children)
							{
								ShareNode shareNode = (ShareNode)eNode;
								if(shareNode.Monitor == null)
								{
									if(shareNode.ShareInfo.MonitorID == mon.MonId)
									{
										shareNode.Monitor = mon;
									}
								}
							}
							break;
						case MonEvents.EndedBackup:
							foreach(ENode eNode in Children)
							{
								ShareNode shareNode = (ShareNode)eNode;
								// The backup has ended, so every share on this monitor is removed
								// from the tree.
								if(shareNode.Monitor == mon)
								{
									shareNode.IsAttached = false;
									RemoveChild(shareNode);
								}
							}
							break;
					}
				}
				catch (Exception ex)
				{
					Tracer.TraceIf(Renbelix.Core.Tracer.SHARING, "Exception in ExploreNode.sharing_MonEvent(): ", "Switch on action " + action.ToString());
					Engine.GetEngine().UnexpectedException(ex);
				}
				Tracer.TraceIf(Renbelix.Core.Tracer.THREADING && Renbelix.Core.Tracer.DETAILED,
					"Exiting  ExploreNode.sharing_MonEvent");
			}
		}

		/// <summary>
		/// Called from service when an event has happened from shareinfo.
		/// </summary>
		/// <param name="args"></param>
		public void sharing_ShareEvent(RemoteEventArgs args)
		{
			lock (eventLock)
			{
				Tracer.TraceIf(Renbelix.Core.Tracer.THREADING && Renbelix.Core.Tracer.DETAILED,
					"Entering ExploreNode.sharing_ShareEvent");
			
				ShareInfo info = args.Args[0] as ShareInfo;
				Tracer.TraceIf(Renbelix.Core.Tracer.SHARING, "ExploreNode.sharing_ShareEvent: ", info);

				try
				{
					switch(info.Action)
					{
						case InfoAction.New:
						case InfoAction.Update:
							// New and Update are handled the same way: NewShareInfo creates the
							// node or updates the existing one.
							NewShareInfo(info);
							break;
						case InfoAction.Delete:
							// Find the ShareNode for this info and remove it.
							foreach(ENode eNode in Children)
							{
								ShareNode	shareNode = (ShareNode)eNode;
								if(shareNode.ShareID == info.ID)
								{
									shareNode.Detach();
									RemoveChild(shareNode);
								}
							}
							break;
						default:
							// An unrecognized action triggers a full coalesced refresh instead.
							Update();
							break;
					}
				}
				catch(Exception ex)
				{
					Tracer.TraceIf(Renbelix.Core.Tracer.SHARING, "Exception in ExploreNode.sharing_ShareEvent(): ", "Switch on action " + info.Action.ToString());
					Engine.GetEngine().UnexpectedException(ex);
				}
				Tracer.TraceIf(Renbelix.Core.Tracer.THREADING && Renbelix.Core.Tracer.DETAILED,
					"Exiting  ExploreNode.sharing_ShareEvent");
			}
		}

		/// <summary>
		/// Called from service when an event has happened from monitor subscription.
		/// </summary>
		/// <param name="args"></param>
		public void sharing_SubscriptionEvent(RemoteEventArgs args)
		{
			lock (eventLock)
			{
				Tracer.TraceIf(Renbelix.Core.Tracer.THREADING && Renbelix.Core.Tracer.DETAILED,
					"Entering ExploreNode.sharing_SubscriptionEvent");
			
				SubscriptionInfo info = args.Args[0] as SubscriptionInfo;
				Tracer.TraceIf(Renbelix.Core.Tracer.SHARING, "ExploreNode.sharing_SubscriptionEvent: ", info);
				// find the share node that this information is for
				ShareNode	shareNode = null;
				try
				{
					foreach(ENode eNode in Children)
					{
						ShareNode sNode = (ShareNode)eNode;
						if(sNode.ShareID == info.ShareID)
						{
							shareNode = sNode;
							break;
						}
					}

					// Events for shares that have no node here, or whose monitor is not linked
					// yet, are ignored. The return still releases the lock.
					if(shareNode == null)
						return;

					if(shareNode.Monitor == null) 
					{
						Tracer.TraceIf(Renbelix.Core.Tracer.SHARING, "Share for subscription event has no monitor!");
						return;
					}
				}
				catch(Exception ex)
				{
					Tracer.TraceIf(Renbelix.Core.Tracer.SHARING, "Exception in ExploreNode.sharing_SubscriptionEvent(): ", "Finding share node");
					Engine.GetEngine().UnexpectedException(ex);
				}

				try
				{
					switch(info.Action)
					{
						case InfoAction.New:
						case InfoAction.Update:
							// The subscription is looked up on the monitor by ID. If it is not
							// found, the share keeps its previous subscription.
							foreach (Subscription sub in shareNode.Monitor.Subscriptions)
							{
								if(sub.Info.ID == info.ID)
								{
									shareNode.Subscription = sub;
									break;
								}
							}
							if(!shareNode.Subscribed)
								Tracer.TraceIf(Renbelix.Core.Tracer.SHARING, "Could not find subscription for subscription event, knownSubs=", shareNode.Monitor.Subscriptions);

							break;
						case InfoAction.Delete:
							// The subscription is cleared only if it is the one being deleted, so
							// a stale delete event leaves a newer subscription in place.
							if(shareNode.Subscription != null && shareNode.Subscription.Info.ID == info.ID)
								shareNode.Subscription = null;
							break;
						default:
							return;
					}
				}
				catch(Exception ex)
				{
					Tracer.TraceIf(Renbelix.Core.Tracer.SHARING, "Exception in ExploreNode.sharing_SubscriptionEvent(): ", "Switch on action " + info.Action.ToString());
					Engine.GetEngine().UnexpectedException(ex);
				}
				Tracer.TraceIf(Renbelix.Core.Tracer.THREADING && Renbelix.Core.Tracer.DETAILED,
					"Exiting  ExploreNode.sharing_SubscriptionEvent");
			}
		}

		/// <summary>
		/// This one gets called in update, and fills the explorer with
		/// info from the server.
		/// </summary>
		private void DoUpdate()
		{
			// With no session the server cannot be listed, so the tree is left as it is.
			if (null == Session)
			{
				return;
			}
			OnBeginUpdate();
			try
			{
				Tracer.TraceIf(Renbelix.Core.Tracer.GUI, "ExploreNode.DoUpdate() - updating list");
				ArrayList list = Session.ListShares();
				// FilesBackup shares are added before all other share types, so they come first in
				// the child order.
				foreach(ShareInfo share in list)
				{
					if (share.ShareType == ShareType.FilesBackup)
					{
						NewShareInfo(share);
					}
				}
				foreach(ShareInfo share in list)
				{
					if (share.ShareType != ShareType.FilesBackup)
					{
						NewShareInfo(share);
					}
				}
				                
				// Remove any folders that are no longer on the server
				foreach (ENode node in Children) 
				{
					ShareNode share = (ShareNode)node;
					// Relies on ShareInfo equality to match server entries. Any child not found in
					// the list is detached and removed.
					if(!list.Contains(share.ShareInfo))
					{
						share.Detach();
						RemoveChild(share);
					}
				}
				Tracer.TraceIf(Renbelix.Core.Tracer.GUI, "ExploreNode.DoUpdate() - finished");
			}
			catch(Exception ex)
			{
				Engine.GetEngine().UnexpectedException(ex);
			}
			// Runs even after an exception, so every OnBeginUpdate is paired with an OnEndUpdate.
			OnEndUpdate();
		}
		
		/// <summary>
		/// Creates a new ShareNode based on the passed ShareInfo.
		/// </summary>
		/// <param name="share">ShareInfo for new ShareNode</param>
		/// <returns>The ShareNode created.</returns>
		private ShareNode NewShareInfo(ShareInfo share)
		{
			ShareNode shareNode = FindChild(share.ID) as ShareNode;
			if(shareNode == null)	// New
			{
				// Disk image backups have no monitor or subscription, so the node is created
				// without them.
				if(share.ShareType == ShareType.DiskImageBackup)
				{
					shareNode = new ShareNode(this, share, null, null);
					AddChild(shareNode);
				}
				else
				{
					Monitor	monitor = null;
					Subscription subscription = null;
					// Monitor and subscription may both stay null here. MonEvents
					// BeginScan/EndScan can link the monitor later.
					foreach(Monitor _monitor in Sharing.Monitors)
					{
						if(_monitor.MonId == share.MonitorID)
						{
							monitor = _monitor;
							foreach(Subscription s in monitor.Subscriptions)
							{
								if(s.Info.ShareID == share.ID)
								{
									subscription = s;
									break;
								}
							}					
							break;
						}
					}
					shareNode = new ShareNode(this, share, monitor, subscription);
					AddChild(shareNode);
				}
			}
			else
			{
				shareNode.UpdateInfo(share);
			}
			return shareNode;
		}
	}
}
