/*
 * Keeps a folder node in step with remote listings. Update registers once for "ViewChange" events
 * on the monitor's viewer, filters that viewer to this folder's relative path, starts a background
 * worker and asks the session for the file list. OnViewChange only enqueues the incoming
 * hashtables, and the worker drains them in batches to add, update or remove child nodes. Detach
 * undoes Update: it unregisters, disposes the event client, clears the filter, stops the worker
 * and empties the queue. The node also adjusts its icon and access text when its own properties
 * change, and saves the folder to a local path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Text;

using Renbelix.Core;
using Renbelix.Core.Eventing;
using Renbelix.Protocol;
using Renbelix.Util;
using Renbelix.Res;

namespace Renbelix.Client.Doc
{
	public class FolderNode : MonNode
	{
		/// <summary>
		/// Guid.Empty means no registration is held; Detach resets it after unregistering.
		/// </summary>
		private Guid eventId = Guid.Empty;
		private EventClient eventClient = null;

		/// <summary>
		/// Lets StopUpdateThread cut short the worker's wait between batches.
		/// </summary>
		private ManualResetEvent wakeEvent = new ManualResetEvent(false);
		private bool runUpdateThread = true;
		private Thread _updateThread = null;
		private Queue updateQueue = new Queue(100);

		public FolderNode(ENode parent, String name) : base(parent, name)
		{
			IconIndex = Resources.ShellImages.ForFolder();
			Type = Resources.GetString("FolderNode.TypeString");
		}
		
		/// <summary>
		/// Starts the file list that Detach ends: the monitor's Viewer, filtered to this folder,
		/// hands what the appliance lists to OnViewChange, and the update thread works it in.
		/// </summary>
		public override void Update()
		{
			lock (this)
			{
				// one remote call for the service's viewer
				Renbelix.Core.Sharing.Viewer viewer = Monitor.GetViewer();
				// The event client is made only once while attached, so repeated Update calls just
				// reapply the filter and ask for the list again.
				if (eventClient == null)
				{
					eventClient = RootNode.Of(this).CreateEventClient();
					eventId = eventClient.Register(viewer, "ViewChange", new RemoteEventHandler(OnViewChange));
				}
				viewer.SetFilter(Relpath);

				if (_updateThread == null)
				{
					// A previous StopUpdateThread left this false, so it must be set again before
					// a new worker starts.
					runUpdateThread = true;
					_updateThread = new Thread(new ThreadStart(UpdateThread));
					_updateThread.Name = "FolderNode.UpdateThread";
					// A background thread does not keep the process alive on exit.
					_updateThread.IsBackground = true;
					_updateThread.Start();
				}
			}

			try
			{
				// Called outside the lock; any failure is reported through the engine, not thrown
				// to the caller.
				Session.RequestFileList(ShareNode.ShareID, Relpath);
			}
			catch (Exception x)
			{
				Engine.GetEngine().UnexpectedException(x);
			}
		}

		public override void Detach()
		{
			lock (this)
			{
				if (eventClient != null)
				{
					if (eventId != Guid.Empty)
					{
						eventClient.Unregister(eventId);
						eventId = Guid.Empty;
					}

					eventClient.Dispose();
					eventClient = null;
					
					// A RemotingException here is swallowed so Detach still goes on to stop the
					// worker.
					try {
						Monitor.GetViewer().ClearFilter();
					} catch (System.Runtime.Remoting.RemotingException) {
					}
				}
				
				StopUpdateThread();
			}
		}

		public void UpdateInfo(FolderInfo info)
		{
			Size = new SortableSize(info.Size);
			IsDeleted = info.IsDeleted;
		}

		public override void UpdateInfo(Hashtable info)
		{
			base.UpdateInfo(info);
			// "size" must hold a boxed int, or the unboxing cast throws.
			Size = new SortableSize((int)info["size"]);
		}
		
		protected override void OnChanged(ENode node, String property, Object newValue, bool isPulse)
		{
			if (node == this)
			{
				switch (property)
				{
					// The deleted look is the icon just after the base one: the folder icon under
					// a MonNode parent, otherwise the parent's own icon.
					case "IsDeleted":
						if (Parent is MonNode)
						    IconIndex = Resources.ShellImages.ForFolder() + (IsDeleted ? 1 : 0);
						else
						    IconIndex = Parent.IconIndex + (IsDeleted ? 1 : 0);
						break;
					case "RemoteAccess":
						RemoteAccessText = Resources.GetString(RemoteAccess ? "Enabled.True" : "Enabled.False");
						break;
				}
			}
			
			// Runs for every property and node, including those this switch ignores.
			base.OnChanged(node, property, newValue, isPulse);
		}

		public override void SaveTo(String path) 
		{
			try
			{
                // The target is the given path joined with DisplayName, e.g. "C:\Restore" and
                // "Docs" give "C:\Restore\Docs".
                Monitor.SaveFolderAs(Session, ShareNode.ShareID, Relpath, System.IO.Path.Combine(path, DisplayName));
			}
			catch (Exception x)
			{
				Engine.GetEngine().UnexpectedException(x);
			}
		}

        /// <summary>
        /// Returns false as soon as a Share or Synchronization subscription's local path is an
        /// ancestor of the target; other subscription types are ignored, and no subscriptions means
        /// true.
        /// </summary>
        public bool CanSaveTo(string path)
        {
            foreach (var subscription in Monitor.Subscriptions)
            {
                if ((subscription.Type == SubscriptionType.Share || subscription.Type == SubscriptionType.Synchronization)
                    && FPath.For(subscription.LocalPath, false).IsAncestorOf(FPath.For(path, true)))
                {
                    Tracer.FormatIf(Tracer.GUI, 
                        "Found a subscription with the FPath {0}, ancestor of the folder attempted to be restored, FPath {1}...Don't Save!", 
                        FPath.For(subscription.LocalPath, false).ToString(), 
                        FPath.For(path, true).ToString());

                    return false;
                }
            }

            return true;
        }

        public void OnViewChange(RemoteEventArgs args)
		{
			string shareId = (((Object[])args.Args)[0]) as string;
			Hashtable[] updates = (((Object[])args.Args)[1]) as Hashtable[];

			// Events for other folders are dropped by comparing with Relpath stripped of slashes
			// ("/docs/" becomes "docs"); with no worker running nothing is queued.
			if ((shareId != Relpath.Trim('/')) || (_updateThread == null))
				return;

			// The queue is a plain Queue, so every access holds its SyncRoot; producers and
			// StopUpdateThread also serialize on this node's lock.
			lock (this)
			{
				lock (updateQueue.SyncRoot)
				{
					foreach (Hashtable info in updates)
					{
						updateQueue.Enqueue(info);
					}
				}
			}
		}
		
		private void UpdateThread()
		{
			try
			{
				while (runUpdateThread)
				{
					// Wait used when the queue was empty.
					TimeSpan sleep = TimeSpan.FromMilliseconds(200);
					
					try
					{
						// Read without the lock; the locked recheck below covers a queue emptied
						// meanwhile.
						if (updateQueue.Count > 0)
						{
							DateTime start = DateTime.UtcNow;
							
							OnBeginUpdate();
							
							// At most 20 entries per batch, so each OnBeginUpdate/OnEndUpdate pair
							// wraps bounded work.
							for (int i = 0; i < 20; i++)
							{
								Hashtable info;
								lock (updateQueue.SyncRoot)
								{
									if (updateQueue.Count == 0)
										break;
									info = updateQueue.Dequeue() as Hashtable;
								}
								
								// A missing "isRemoved" key counts as not removed.
								if ((info["isRemoved"] != null) && (bool)info["isRemoved"])
									Remove(info);
								else
									AddOrUpdate(info);
							}
							
							OnEndUpdate();
							sleep = DateTime.UtcNow - start;
							// The wait is 1.25 times the batch time: a 40 ms batch gives a 50 ms
							// wait, so the worker is busy about 44% of the time while updates keep
							// coming.
							sleep = TimeSpan.FromMilliseconds(sleep.TotalMilliseconds * 1.25);
						}
					}
					catch (Exception x)
					{
						Engine.GetEngine().UnexpectedException(x);
					}
					
					wakeEvent.Reset();
					// The wait ends early when StopUpdateThread sets the event, and the loop then
					// rereads runUpdateThread.
					wakeEvent.WaitOne(sleep, false);
				}
			}
			catch (ThreadAbortException)
			{
			}
			catch (Exception x)
			{
				Engine.GetEngine().UnexpectedException(x);
			}
			finally
			{
				Tracer.TraceIf(Tracer.ENTITY, "UpdateClient thread finished");
			}
		}
		
		private void StopUpdateThread()
		{
			lock (this)
			{
				if (_updateThread != null)
				{
					runUpdateThread = false;
					wakeEvent.Set();

					// Gives the worker one second to leave its loop before aborting it.
					if (!_updateThread.Join(1000))
					{
						_updateThread.Abort();
					}

					_updateThread = null;
				}

				lock (updateQueue.SyncRoot)
				{
					// Pending updates are dropped, so a later Update starts from a fresh listing.
					updateQueue.Clear();
				}
			}
		}

		internal FolderNode AddOrUpdate(FolderInfo folder)
		{
			bool isNew = false;
			FolderNode node = FindChild(folder.Name) as FolderNode;
			
			if (node == null)
			{
				node = new FolderNode(this, folder.Name);
				isNew = true;
			}
			
			// Info is applied before AddChild, so a new node is added with its size and deleted
			// state already set.
			node.UpdateInfo(folder);
			
			if (isNew)
				AddChild(node);
			
			return node;
		}

		private void AddOrUpdate(Hashtable info)
		{
			String name = info["path"] as String;

			// An entry for this folder itself updates this node, e.g. Relpath "docs/" matches path
			// "docs".
			if (Relpath.TrimEnd('/') == name)
			{
			    UpdateInfo(info);

				return;
			}
			
			// last segment
			int pos = name.LastIndexOf("/");
			// E.g. "docs/a/b.txt" gives "b.txt"; a path without a slash is used whole.
			if (pos != -1) name = name.Substring(pos + 1);

			MonNode node = FindChild(name) as MonNode;
			bool isNew = false;

			if (node == null)
			{
				// create new node
				if ((bool)info["isFolder"])
				    node = new FolderNode(this, name);
				else
				    node = new FileNode(this, name);
				
				isNew = true;
			}
			
			node.UpdateInfo(info);
			
			if (isNew)
				AddChild(node);
		}
		
		
		private void Remove(Hashtable info)
		{
			String name = info["path"] as String;
			
			int pos = name.LastIndexOf("/");
			if (pos != -1) name = name.Substring(pos + 1);
			
			MonNode node = FindChild(name) as MonNode;
			
			// An entry for a child that is not present is ignored.
			if (node != null)
				RemoveChild(node);
		}
	}
}
