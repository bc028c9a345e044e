using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;

using Renbelix;
using Renbelix.Core;
using Renbelix.Core.Activity;
using Renbelix.Core.Notification;
using Renbelix.Core.Server;
using Renbelix.Core.Sharing;
using Renbelix.Core.Sync;
using Renbelix.Protocol;
using Renbelix.Util;
using Renbelix.Util.Images;

namespace Renbelix.Core.Sharing
{
	/// <summary>
	/// One subscription of a local folder to a shared folder: it owns the watch for that folder,
	/// turns server commands into queued file operations, and suspends itself while the drive is
	/// missing. Equality and hashing follow Info.ID only.
	/// </summary>
	public class Subscription : MarshalByRefObject
	{
		//--------------------------------------------------------
		//  fields
		//--------------------------------------------------------

		FileMover mover;
		Slurpee slurpee;
		SyncEngine syncEngine;
		ActivityMonitor activity;
		Watch _watch;
		FPath _fPath;
		SubscriptionInfo _info;
		public ShareInfo shareInfo;
		/// <summary>
		/// Guards _watch and the calls made into it; CheckSuspend locks on the object itself
		/// instead.
		/// </summary>
		object locker = new object();

		// avoid race condition where remote event handlers are removed too
		// soon, causing a very confusing exception--n times
		public override Object InitializeLifetimeService() { return null; }

		//--------------------------------------------------------
		//  construction
		//--------------------------------------------------------

		public Subscription (SubscriptionInfo sub)
		{
			_info = sub;
			_fPath = FPath.For (sub.LocalPath, true);
			slurpee = (Slurpee)Engine.GetEngine().GetLocalEntity ("Slurpee");
			syncEngine = (SyncEngine)Engine.GetEngine().GetLocalEntity ("SyncEngine");
			activity = (ActivityMonitor)Engine.GetEngine().GetLocalEntity ("ActivityMonitor");
			mover = (FileMover)Engine.GetEngine().GetLocalEntity ("FileMover");
			shareInfo = slurpee.Client.GetShareInfo (Info.ShareID);
		}

		//--------------------------------------------------------
		//  methods
		//--------------------------------------------------------
		public override bool Equals (object obj)
		{
			Subscription objSub = obj as Subscription;
			return objSub!=null && objSub.Info.ID == this.Info.ID;
		}

		public override string ToString()
		{
			return _info.ID;
		}

		public override int GetHashCode()
		{
			return _info.ID.GetHashCode();
		}

		/// <summary>Return the relative path (relative to the subscription's
		/// LocalPath) for the given path.  If the path is not within the
		/// subscribed path, then null is returned.
		/// </summary>
		public string GetRelPath (string path)
		{
			if (path==null || LocalPath==null || !path.StartsWith(LocalPath))
				return null;
			// A path equal to LocalPath yields an empty relpath; a sibling that only shares the
			// prefix (LocalPath "C:\A" against "C:\AB\x") leaves no leading slash and returns
			// null.
			string relpath = path.Substring(LocalPath.Length).Replace ("\\","/");
			if (!relpath.StartsWith("/"))
				return (relpath==String.Empty) ? relpath : null;
			// Example: LocalPath "C:\Share" and path "C:\Share\a\b.txt" give "a/b.txt".
			return relpath.TrimStart('/');
		}

		/// <summary>Return true if the specified file/folder is backed up by this subscription.
		/// </summary>
		public bool IsBackedUp (string path)
		{
			FPath p = FPath.For(path, true);
			FileSystemItem item = new FileSystemItem (p);
			
			
			// Each folder from the given path up to the watch root must be legal; one illegal
			// ancestor means the item is not backed up, whatever the watch reports.
			if (Watch != null && item.IsDirectory())
			{
				// need to check to see if its in a bad path
				while (!p.ToString().Equals (Watch.FPath.Parent.ToString()))
				{
					FileSystemItem ancestor = new FileSystemItem (p);
					if (!Renbelix.Core.Sync.Watch.LegalFolder (ancestor.Directory))
						return false;
					p = p.Parent;
				}
			}
			// A watch started temporarily or stopped never counts as backing anything up.
			return Watch != null &&
				Watch.IsSynched(FPath.For(path, true)) &&
				!Watch.StartedTemp && !Watch.IsStopped;
		}
	
		/// <summary>Confirm that the specified change succeeded.  Return
		/// true if the confirmation was handled by this subscription.
		/// </summary>
		/// <param name="info"></param>
		public bool ConfirmChange (FileConfirmInfo info)
		{
			lock (locker)
			{
				if (Watch!=null)
				{
					// The server's relpath is relative to the share, so the subscription's own
					// Relpath is put back in front before it is tested against this folder.
					FPath path = FPath.ForRelpath (ToMonitorPath(info.Relpath));
					// Returns false for paths outside this subscription's folder, so the caller
					// can offer the confirmation to another subscription.
					if (FPath.IsAncestorOf (path))
					{
						Watch.ConfirmFile (path, info.ChangeType);
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Force a scan on the watch
		/// </summary>
		public void ForceSync()
		{
			lock (locker)
			{
				// Only master subscriptions rescan on demand; other types ignore the request.
				if (Type == SubscriptionType.Master)
				{
					if (Watch != null) Watch.Scan();
				}
			}
		}

		//--------------------------------------------------------
		//  editable
		//--------------------------------------------------------

		bool outOfSynch = false;

		/// <summary>
		/// Gets the watch for this subscription and starts it, or marks it missing if its volume is gone.
		/// </summary>
		internal void StartWatching ()
		{
			// watch any master or backup; destroying old one if necessary
			if (Type!=SubscriptionType.Copy && ((shareInfo.SharePermission & (SharePermission.Read|SharePermission.Write))!=0))
			{
				lock (locker)
				{
					if (Watch==null)
						_watch = syncEngine.GetWatch (FPath);
				}
				// Handlers are assigned, not added, so a watch handed back again by the sync
				// engine keeps exactly one handler of each kind.
				Watch.StateChange = new EventHandler (Watch_StateChange);
				Watch.UploadArtifact = new Watch.ArtifactHandler (Watch_UploadArtifact);
				if (!Watch.VolumeMissing)
				{
					Watch.StartedTemp = false;
					Watch.Touched = true;
					Watch.Start();
				}
				else
				{
					Watch.Stop();
					// The watch is stopped first and only then marked Missing.
					Watch.State = WatchState.Missing;
				}
				CheckSuspend (); // set up user-confirmed state
			}
		}
		/// <summary>
		/// Attaches to the watch without starting it; CheckFolder runs through Invoker rather than
		/// on the caller's thread.
		/// </summary>
		internal void Attach ()
		{
			if ((Type!=SubscriptionType.Copy) && ((shareInfo.SharePermission & (SharePermission.Read|SharePermission.Write))!=0))
			{
				lock (locker)
				{
					if (Watch==null)
						_watch = syncEngine.GetWatch (FPath);
				}
				Tracer.TraceIf (Tracer.SHARING, "The requested watch state is ", Watch.State);

				Watch.StateChange = new EventHandler (Watch_StateChange);
				Watch.UploadArtifact = new Watch.ArtifactHandler (Watch_UploadArtifact);
				Watch.StartedTemp = false;
				Watch.Touched = true;
				Invoker.Invoke (new Invoker.V (Watch.CheckFolder));
				CheckSuspend (); // set up user-confirmed state
			}
			else if (Type==SubscriptionType.Watch) // don't have access to see this share
			{
				lock (locker)
				{
					if (Watch==null)
						_watch = syncEngine.GetWatch (FPath);
				}
				Watch.StartedTemp = true;
				Watch.Touched = true;
				Watch.StateChange = new EventHandler (Watch_StateChange);
				Watch.UploadArtifact = new Watch.ArtifactHandler (Watch_UploadArtifact);
				Invoker.Invoke (new Invoker.V (Watch.CheckFolder));
			}
		}

		internal void Stop()
		{
			Tracer.TraceIf(Tracer.SHARING, "Stopping subscription to ", shareInfo.Name);
			// Only operations queued by this subscription are cancelled; the watch stays alive but
			// stops uploading artifacts.
			mover.CancelAll (Info.ID);
			if (Watch!=null)
				Watch.UploadArtifact = null;
		}

		internal void Destroy()
		{
			Tracer.TraceIf(Tracer.SHARING, "DESTROYING subscription to ", shareInfo.Name);
			// turn off watches planning on going to sleep
			Thread.Sleep (2000);
			mover.CancelAll (Info.ID);
			lock (locker)
			{
				syncEngine.DestroyWatch (Watch);
				_watch = null;
			}
		}

		//--------------------------------------------------------
		//  properties
		//--------------------------------------------------------
		
		public SubscriptionInfo Info
		{
			// LocalPath can never change; Type may change only from Watch to Master. Any other
			// change throws and leaves Info as it was.
			set
			{
				// cannot change LocalPath or Type
				if (FPath != FPath.For (value.LocalPath, true))
					throw new ArgumentException (String.Format ("Cannot update SubscriptionInfo with different LocalPath; my path ={0} new Path={1}", FPath.FullPath, value.LocalPath));
				if ((Type!=value.Type) && (Type!=SubscriptionType.Watch || value.Type!=SubscriptionType.Master))
					throw new ArgumentException (String.Format ("Cannot update SubscriptionInfo with different Type. my Type={0} new Type={1}", Type, value.Type));
				_info = value;
			}
			get {return _info; }
		}

		public FPath FPath
		{
			set { _fPath = value; }
			get { return _fPath; }
		}

		public string LocalPath
		{
			get {return (FPath == null) ? null : FPath.FullPath; }
		}

		public SubscriptionState State
		{
			get {return Info.State; }
		}

		public SubscriptionType Type
		{
			get { return Info.Type; }
		}

		public bool IsWatched
		{
			get { return Type==SubscriptionType.Master && (shareInfo.SharePermission & SharePermission.Write)!=0 && _info.State!=SubscriptionState.Suspended; }
		}

		public Watch Watch { get {return _watch; } }

		public int ThumbnailWidth
		{
			// The configured value is capped at 96; anything larger is read back as 96. Preview
			// sizes default to 640 and are capped at 800.
			get { return Math.Min (Engine.GetEngine().Config.Get ("Metadata.ThumbnailWidth", 96), 96); }
			set { Engine.GetEngine().Config.Set ("Metadata.ThumbnailWidth", Math.Min (value, 96)); }
		}
		
		public int ThumbnailHeight
		{
			get {return Math.Min (Engine.GetEngine().Config.Get ("Metadata.ThumbnailHeight", 96), 96); }
			set {Engine.GetEngine().Config.Set ("Metadata.ThumbnailHeight", Math.Min (value, 96)); }
		}

		public int PreviewWidth
		{
			get {return Math.Min (Engine.GetEngine().Config.Get ("Metadata.PreviewWidth", 640), 800); }
			set {Engine.GetEngine().Config.Set ("Metadata.PreviewWidth", Math.Min (value, 800)); }
		}
		
		public int PreviewHeight
		{
			get {return Math.Min (Engine.GetEngine().Config.Get ("Metadata.PreviewHeight", 640), 800); }
			set {Engine.GetEngine().Config.Set ("Metadata.PreviewHeight", Math.Min (value, 800)); }
		}		

		//--------------------------------------------------------
		//  relationships
		//--------------------------------------------------------
		
		internal event FileHandler FileEvent;

		//--------------------------------------------------------
		//  misc
		//--------------------------------------------------------

		/// <summary>
		/// Tell the watch to report the changes.<br/>
		/// Called by the SyncEngine.
		/// </summary>
		internal int ReportChanges (ref int max)
		{
			// The remaining report budget is shared by all subscriptions: max is cut by the number
			// of changes sent here, so with max 100 and 30 changes the next one sees 70.
			lock (locker)
			{
				int unsynchCount = 0;
				// TryEnter skips a watch that another thread holds rather than waiting for it;
				// that pass then reports 0 unsynched.
				if (Watch!=null && System.Threading.Monitor.TryEnter(Watch))
				{
					try
					{
						Watch.CheckFolder();
						if (!Watch.VolumeMissing)
						{
							ArrayList changes = Watch.GetChanges (max, Info.ID);
							if (changes.Count>0)
							{
								max -= changes.Count;
								slurpee.Client.ReportChanges (Info.ID, changes);
								// Remembers that changes went out, so the sync log entry is
								// written once when the watch next comes back in sync.
								outOfSynch = true;
								Tracer.TraceIf (Tracer.SYNC_CHANGE, "Reporting changes: ", changes);
							}
							else if (outOfSynch && Watch.IsSynched())
							{
								outOfSynch = false;
								activity.QueueLog ("Watch.FileSynch", LocalPath);
							}
							unsynchCount = Watch.UnsynchCount;
						}
					}
					catch (Exception e) {Engine.GetEngine().UnexpectedException (e);}
					finally
					{
						System.Threading.Monitor.Exit (Watch);
					}
				}
				return unsynchCount;
			}
		}

		//--------------------------------------------------------
		//  Attribute updating methods
		//--------------------------------------------------------

		/// <summary>
		/// Process the server command to delete a file.
		/// </summary>
		/// <param name="relpath">the relative path to the folder</param>
		/// <param name="timestamp">the change timestamp</param>
		/// <param name="confirmationCookie">the confirmation cookie</param>
		public void FileDelete (string relpath, int timestamp, Hashtable confirmationCookie)
		{
			// Each server command first re-checks the drive; while suspended the command is
			// dropped without a reply.
			if (CheckSuspend()) return;
			FPath path = FPath.ForRelpath (ToFolderPath(relpath));
			Tracer.FormatIf(Tracer.SYNC_FILE && Tracer.DETAILED, "FileDelete: \"{0}\"\nPath={1}", path.Name, path);
			FileOp op = FileOp.Delete (path.FullPath, Info.ID, timestamp, confirmationCookie);
			op.StateChange += new EventHandler (FileOpStateChange);
			op.SuccessEvent += new FileOp.SuccessHandler (FileOpSuccess);
			mover.QueueFileOp (op);
		}

		/// <summary>
		/// Process the server command to get a file.
		/// </summary>
		/// <param name="relpath">the relative path</param>
		/// <param name="liaisonUrl">the liaison URL</param>
		public void FileGet (string relpath, string liaisonUrl)
		{
			if (CheckSuspend()) return;
			FPath path = FPath.ForRelpath (ToFolderPath(relpath));
			Tracer.FormatIf(Tracer.SYNC_FILE && Tracer.DETAILED, "FileGet: \"{0}\"\nPath={1}\nUrl={2}", path.Name, path, liaisonUrl);
			FileOp op = FileOp.Upload (path.FullPath, liaisonUrl, Info.ID);

			// A file already in the problem list is failed at once instead of queued, so the
			// server cannot make it retry the same upload again and again.
			if (mover.ProblemFiles.IsProblemFile(path))
			{
				Tracer.FormatIf(Tracer.SYNC_FILE, "FileGet: File '{0}' is in problem files list, rejecting repeated fileGet (NOT adding to upload queue).", path.FullPath);
				FileOpFailure(op);
				return;
			}

			op.StateChange += new EventHandler (FileOpStateChange);
			op.SuccessEvent += new FileOp.SuccessHandler (FileOpSuccess);
			mover.QueueFileOp (op);
		}

		/// <summary>
		/// Process the server command to put a file.
		/// </summary>
		/// <param name="relpath">the relative path</param>
		/// <param name="fileAttributes">attributes of the file being put</param>
		/// <param name="liaisonUrl">the liaison URL</param>
		internal void FilePut (string relpath, Hashtable fileAttributes, string liaisonUrl)
		{
			if (CheckSuspend()) return;
			FPath path = FPath.ForRelpath (ToFolderPath(relpath));
			Tracer.FormatIf(Tracer.SYNC_FILE && Tracer.DETAILED, "FilePut: \"{0}\"\nPath={1}\nUrl={2}\nAttributes:{3}", path.Name, path, liaisonUrl, fileAttributes);

			// Ignore == if this file is ignored because it is already pending some other, presumably conflicting change.
            if (Watch!=null && Watch.ReportPending(path))
			{
				Tracer.FormatIf(Tracer.SYNC_FILE && Tracer.DETAILED, "FilePut \"{0}\" ignored; pending changes", path.Name);
				return;
			}

			FileOp op = FileOp.Download (path.FullPath, liaisonUrl, fileAttributes, Info.ID);
			op.StateChange += new EventHandler (FileOpStateChange);
			op.SuccessEvent += new FileOp.SuccessHandler (FileOpSuccess);
			mover.QueueFileOp (op);
		}

		/// <summary>
		/// Process the server command to set a file's attributes, as a download sets them; the
		/// change is the server's own, so the watch does not report it back.
		/// </summary>
		/// <param name="relpath">the relative path</param>
		/// <param name="fileAttributes">the attributes to set</param>
		internal void FileSetAttrs (string relpath, Hashtable fileAttributes)
		{
			if (CheckSuspend()) return;
			FPath path = FPath.ForRelpath (ToFolderPath(relpath.TrimStart('/')));
			if (!File.Exists (path.FullPath)) return;
			lock (locker)
			{
				if (Watch!=null) Watch.BeginAppDownload (path);
				FileOp.SetAttributes (path.FullPath, fileAttributes);
				if (Watch!=null) Watch.EndAppDownload (path, true);
			}
		}

		//--------------------------------------------------------
		//  Event propagation methods
		//--------------------------------------------------------

		internal enum FileEventCode {Added, Removed, Changed, Uploaded};
		internal delegate void FileHandler (Subscription sub, string path, FileEventCode code);
		void OnFileEvent (Subscription sub, string path, FileEventCode code)
		{
			Invoker.FireRemoteEvent (this, "FileEvent", FileEvent, sub, path, code);
		}

		//--------------------------------------------------------
		//  Watch state management and methods
		//--------------------------------------------------------

		void Watch_StateChange (object sender, EventArgs args)
		{
			// Started means the drive is back and Missing means it is gone; other states leave the
			// subscription as it is.
			switch (Watch.State)
			{
					// this is not a specific test for  all cases where a drive
					// goes missing, but is just one where it might occur.
				case WatchState.Started:
					//reset state
					Reinstate();
					break;
				case WatchState.Missing:
					Suspend();
					break;
			}
		}
		void Watch_UploadArtifact (FPath path)
		{
			if (mover != null)
				mover.UploadArtifact (path);
		}

		internal void FileOpStateChange (object source, EventArgs e)
		{
			FileOp op = (FileOp)source;
			FPath fPath = FPath.For (op.LocalFile);
			// Progress states tell the watch that the agent itself is touching the file, so the
			// result is not reported back as a local change. Failed ends that window with false;
			// finished states are passed on to clients as file events.
			switch (op.CurrentState)
			{
				case FileOp.State.Replacing:
				case FileOp.State.Adding:
					lock (locker)
					{
						// Don't bother processing artifacts with Watch unless syncing the file (err?)
						if (Watch!=null) Watch.BeginAppDownload (fPath);
					}
					break;
				case FileOp.State.Deleting:
					// Don't bother processing artifacts with Watch unless syncing the file (err?)
					lock (locker)
					{
						if (Watch!=null) Watch.BeginAppDelete (fPath);
					}
					break;
				case FileOp.State.Uploading:
					// Don't bother processing artifacts with Watch unless syncing the file (err?)
					lock (locker)
					{
						if (Watch!=null) Watch.BeginAppUpload (fPath);
					}
					break;
				case FileOp.State.Failed:
					// Don't bother processing artifacts with Watch unless syncing the file (err?)
					lock (locker)
					{
						if (Watch!=null)
						{
							switch (op.Type)
							{
								case FileOpType.Download:
									Watch.EndAppDownload (fPath, false);
									break;
								case FileOpType.Upload:
									Watch.EndAppUpload (fPath, false);
									break;
								case FileOpType.Delete:
									Watch.EndAppDelete (fPath, false);
									break;
							}
						}
					}
					break;
				case FileOp.State.Queued:
					break;
				default:
					// Added is only a default; the inner switch sets the real code for each
					// finished state.
					FileEventCode fileEvent = FileEventCode.Added;
					switch (op.CurrentState)
					{
						case FileOp.State.Added: fileEvent = FileEventCode.Added; break;
						case FileOp.State.Replaced: fileEvent = FileEventCode.Changed; break;
						case FileOp.State.Uploaded: fileEvent = FileEventCode.Uploaded; break;
						case FileOp.State.Deleted: fileEvent = FileEventCode.Removed; break;
					}

					// fire event to client
					OnFileEvent (this, op.LocalFile, fileEvent);
					break;
			}
			op = null;
		}

		internal void FileOpSuccess (FileOp op)
		{
			FPath fPath = FPath.For (op.LocalFile);
			switch (op.Type)
			{
				case FileOpType.Upload:
					// Don't bother processing artifacts with Watch unless syncing the file (err?)
					lock (locker)
					{
						if (Watch!=null) Watch.EndAppUpload (fPath, true);
					}
					// Optionally create previews
					if (ImagePreview.IsRecognizedImageType (op.LocalFile))
					{
						PostMetadata (op);
					}
					break;

				case FileOpType.Delete:
					lock (locker)
					{
						if (Watch!=null) Watch.EndAppDelete (fPath, true);
						// post file confirmation
						if (op.ConfirmationCookie!=null)
							slurpee.Client.ConfirmFileOp (op.ConfirmationCookie);
					}
					break;

				case FileOpType.Download:
					// Don't bother processing artifacts with Watch unless syncing the file (err?)
					lock (locker)
					{
						if (Watch!=null) Watch.EndAppDownload (fPath, true);
					}
					break;
			}
		}

		internal void FileOpFailure (FileOp op)
		{
			FPath fPath = FPath.For (op.LocalFile);
			switch (op.Type)
			{
				case FileOpType.Upload:
					// Don't bother processing artifacts with Watch unless syncing the file (err?)
					if (Watch!=null) Watch.EndAppUpload (fPath, false);
					break;
			}
		}

		internal bool CheckSuspend ()
		{
			lock (this)
			{
				// The drive is probed at most once every two seconds; between probes the stored
				// state is returned.
				if (lastSuspendCheck.AddSeconds(2) < DateTime.UtcNow)
				{
					if (GenUtil.DiskExist (Path.GetPathRoot (FPath.ToString()))
						&& (State == SubscriptionState.Suspended))
						Reinstate();
					else if (!GenUtil.DiskExist (Path.GetPathRoot (FPath.ToString()))
						&& (State == SubscriptionState.Activated))
						Suspend();
					lastSuspendCheck = DateTime.UtcNow;
				}
				return Info.State==SubscriptionState.Suspended;
			}
		}

		DateTime lastSuspendCheck = DateTime.MinValue;

		private string ToFolderPath(string relpath)
		{
			if (_info.Relpath == null || Info.Relpath.Equals(String.Empty))
				return relpath;
			// Strips the subscription's Relpath prefix by its length only; the text is not checked
			// against it. Example: Relpath "docs" and "docs/a.txt" give "/a.txt".
			return relpath.Remove (0, Info.Relpath.Length);
		}
		
		private string ToMonitorPath(string relpath)
		{
			// just a subfolder to get things going, no change
			if (Info.Relpath==null || Info.Relpath.Equals(String.Empty))
				return relpath;
			// Example: Relpath "docs" and "a/b.txt" give "docs/a/b.txt".
			return Path.Combine (Info.Relpath, relpath).Replace ('\\', '/');
		}
	
		//--------------------------------------------------------
		//  suspend/reinstate
		//--------------------------------------------------------
		void Suspend ()
		{
			lock (locker)
			{
				// Suspend and Reinstate do nothing when the state already matches, so repeated
				// events post one alert and one server update.
				if (Info.State!=SubscriptionState.Suspended)
				{
					PostAlert ("Subscription.UndetectedDrive", AlertType.UndetectedDrive,
						Path.GetPathRoot (LocalPath), LocalPath);
					Info.State = SubscriptionState.Suspended;
					slurpee.Client.SetSubscriptionInfo (Info);

					// clean up anything we're doing
					mover.CancelAll (Info.ID);
					if (Watch!=null)
						Watch.CheckFolder(); // will reset state
				}
			}
		}
		void Reinstate ()
		{
			lock (locker)
			{
				if (Info.State!=SubscriptionState.Activated)
				{
					PostAlert ("Subscription.UndetectedDrive", AlertType.NewDrive,
						Path.GetPathRoot (LocalPath), LocalPath);
					Info.State = SubscriptionState.Activated;
					slurpee.Client.SetSubscriptionInfo (Info);
					if (Watch!=null)
						Watch.CheckFolder(); // will reset state
				}
			}
		}

		// Posts an alert to the notification area. ClassID is what should be in Strings.cs
		private void PostAlert(string classID, AlertType type, params object[] args)
		{
			// put alert on table
			AlertInfo info = new AlertInfo(classID, type, args);
			Alerts alertGenerator = (Alerts) Engine.GetEngine().GetLocalEntity ("Alerts");
			alertGenerator.PostAlert(info);
		}

		/// <summary>
		/// Posts thumbnail and preview metadata for a file.
		/// </summary>
		/// <param name="op"></param>
		void PostMetadata (FileOp op)
		{
			try
			{
				FPath fpath = FPath.For (op.LocalFile);
				FileSystemItem fsi = new FileSystemItem (fpath);
				if (fsi.Exists)
				{
					// post preview
					MetadataInfo meta = new MetadataInfo();
					meta.ShareID = Info.ShareID;
					meta.Relpath = FPath.GetRelpath (fpath);
					meta.Action = InfoAction.Update;
					using (ImagePreview shrinker = new ImagePreview (fsi.File))
					{
						int height = ThumbnailHeight;
						int width = ThumbnailWidth;
						meta.MetadataType = MetadataType.Thumbnail;
						meta.Info = Shrink (shrinker, width, height);
						if (meta.Info!=null)
						{
							Tracer.FormatIf (Tracer.FILE_MOVER_PREVIEWS, "Setting thumbnail for {0}:\n{1}", fpath.Name, meta);
							slurpee.Client.SetMetadata (meta);
						}
						
						height	= PreviewHeight;
						width	= PreviewWidth;
						// An image smaller than a thumbnail gets a preview box of thumbnail size.
						// An image smaller than the preview box gets a square box of its own
						// longer side, so it is never scaled up: a 300x200 image gets a 300x300
						// box.
						if (shrinker.ImageIsSmall(ThumbnailHeight, ThumbnailWidth))
						{
							height = Math.Max (ThumbnailHeight, ThumbnailWidth);
							width = Math.Max (ThumbnailHeight, ThumbnailWidth);
						}
						else if (shrinker.ImageIsSmall(height, width))
						{
							height = Math.Max(shrinker.Height, shrinker.Width);
							width = Math.Max(shrinker.Height, shrinker.Width);
						}
						
						meta.MetadataType = MetadataType.Preview;
						meta.Info = Shrink (shrinker, width, height);
						if (meta.Info!=null)
						{
							Tracer.FormatIf (Tracer.FILE_MOVER_PREVIEWS, "Setting preview for {0}[{2} chars]:\n{1}", fpath.Name, meta, ((ImageInfo)meta.Info).ImageData.Length);
							slurpee.Client.SetMetadata (meta);
						}
					}
				}
			}
			catch (Exception e)
			{
				Engine.GetEngine().UnexpectedException (e);
			}
		}
		
		/// <summary>
		/// Returns the image as base64 JPEG with its final size, or null after reporting a
		/// generation error; callers skip posting on null.
		/// </summary>
		ImageInfo Shrink (ImagePreview shrinker, int width, int height)
		{
			ImageInfo image = new ImageInfo();
			image.Format = "jpg";
			using (Image img = shrinker.CreateImage (width, height))
			{
				if (img!=null)
				{
					image.Height = img.Height;
					image.Width = img.Width;
					image.ImageData = ImagePreview.Base64Encode (img, ImageFormat.Jpeg);
					img.Dispose();
					return image;
				}
				else if (shrinker.LastException != null)
				{
					Tracer.FormatIf (Tracer.FILE_MOVER_PREVIEWS, "Error creating preview image {0}", shrinker);
				}
			}
			Engine.SuspiciousException (new ApplicationException (String.Format("Image generation error on \"{0}\"", shrinker.ToString())));
			return null;
		}
	}
}
