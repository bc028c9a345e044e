using System;
using System.Collections;
using System.IO;

using Renbelix.Core.Sharing;
using Renbelix.Protocol;
using Renbelix.Util;

namespace Renbelix.Core.Sync
{
	/// <summary>
	/// Watches one local folder tree for a subscription. What it finds is kept in its SyncState;
	/// changes are noticed by a FileSystemWatcher and by scans, and SyncEngine's scanning thread
	/// works them in through ProcessEvents. GetChanges hands out the files whose changes are due
	/// to be reported, ConfirmFile takes the server's confirmation. Changes the agent makes itself
	/// (downloads and deletes) are not reported back; a file that changes while it is uploaded is
	/// handed to UploadArtifact.
	/// </summary>
	public class Watch : IDisposable
	{
		public delegate void ArtifactHandler(FPath path);

		/// <summary>
		/// Raised when State changes.
		/// </summary>
		public EventHandler StateChange;
		public ArtifactHandler UploadArtifact;

		/// <summary>
		/// A report that the server has not confirmed within this time is made again.
		/// </summary>
		const int ReportTimeoutMinutes = 10;
		static IWatchValidator validator = new Validator();

		FPath fpath;
		SyncState syncState;
		FileSystemWatcher watcher;
		WatchState state = WatchState.None;
		// set by Stop, so that CheckFolder doesn't start the watch again
		bool stopped = false;
		bool startedTemp = false;
		bool touched = false;
		bool scanPending = false;
		// paths that FileSystemWatcher reported, not yet worked in
		Queue events = new Queue();
		// the agent's own operations in progress: FPath -> FileOpType
		Hashtable appOps = Hashtable.Synchronized(new Hashtable());

		public Watch(FPath path)
		{
			fpath = path;
			fpath.IsFolder = true;
			syncState = new SyncState(Path.Combine(Engine.GetEngine().Folder.FullName, "SyncState"), path.Key.ToString());
		}

		public FPath FPath
		{
			get { return fpath; }
		}

		public string FullPath
		{
			get { return fpath.FullPath; }
		}

		public SyncState SyncState
		{
			get { return syncState; }
		}

		/// <summary>
		/// Whether there is work for ProcessEvents.
		/// </summary>
		public bool Touched
		{
			get { return touched || syncState.BadFolders.Count > 0; }
			set { touched = value; }
		}

		/// <summary>
		/// Set while the watch runs only on behalf of a subscription that can't yet back the folder
		/// up; nothing it holds counts as backed up then.
		/// </summary>
		public bool StartedTemp
		{
			get { return startedTemp; }
			set { startedTemp = value; }
		}

		/// <summary>
		/// The folder, or the drive it is on, is gone.
		/// </summary>
		public bool VolumeMissing
		{
			get { return !Directory.Exists(FullPath); }
		}

		public bool IsStopped
		{
			get { return state != WatchState.Started; }
		}

		public WatchState State
		{
			get { return state; }
			set
			{
				if(state != value)
				{
					state = value;
					Tracer.FormatIf(Tracer.SYNC_WATCH, "Watch {0} is {1}", FullPath, value);
					if(StateChange != null)
						StateChange(this, EventArgs.Empty);
				}
			}
		}

		public int UnsynchCount
		{
			get { return syncState.UnsynchCount; }
		}

		/// <summary>
		/// Whether folders of this name and kind are watched at all.
		/// </summary>
		public static bool LegalFolder(DirectoryInfo folder)
		{
			return validator.ShouldWatch(folder);
		}

		#region start and stop
		public void Start()
		{
			if(VolumeMissing)
			{
				State = WatchState.Missing;
				return;
			}

			lock(this)
			{
				stopped = false;
				if(watcher == null)
				{
					watcher = new FileSystemWatcher(FullPath);
					watcher.IncludeSubdirectories = true;
					watcher.Created += new FileSystemEventHandler(OnFileEvent);
					watcher.Changed += new FileSystemEventHandler(OnFileEvent);
					watcher.Deleted += new FileSystemEventHandler(OnFileEvent);
					watcher.Renamed += new RenamedEventHandler(OnRenamed);
					watcher.EnableRaisingEvents = true;
				}
			}
			Scan();
			State = WatchState.Started;
		}

		public void Stop()
		{
			lock(this)
			{
				stopped = true;
				StopWatcher();
			}
			State = WatchState.None;
		}

		/// <summary>
		/// Follows the folder's presence: a watch whose folder went missing stops and becomes
		/// Missing; one whose folder is back, or that was never started, starts.
		/// </summary>
		public void CheckFolder()
		{
			if(VolumeMissing)
			{
				lock(this)
					StopWatcher();
				State = WatchState.Missing;
			}
			else if(state == WatchState.Missing || (state == WatchState.None && !stopped))
				Start();
		}

		/// <summary>
		/// The next ProcessEvents compares the whole folder tree with the SyncState.
		/// </summary>
		public void Scan()
		{
			lock(events)
			{
				scanPending = true;
				touched = true;
			}
		}

		public void Dispose()
		{
			lock(this)
				StopWatcher();
			syncState.Dispose();
		}

		/// <summary>
		/// Stops watching and deletes the SyncState's files.
		/// </summary>
		public void Destroy()
		{
			lock(this)
				StopWatcher();
			syncState.Destroy();
		}

		void StopWatcher()
		{
			if(watcher != null)
			{
				watcher.EnableRaisingEvents = false;
				watcher.Dispose();
				watcher = null;
			}
		}
		#endregion

		#region noticing changes
		void OnFileEvent(object sender, FileSystemEventArgs e)
		{
			lock(events)
			{
				events.Enqueue(e.FullPath);
				touched = true;
			}
		}

		void OnRenamed(object sender, RenamedEventArgs e)
		{
			lock(events)
			{
				events.Enqueue(e.OldFullPath);
				events.Enqueue(e.FullPath);
				touched = true;
			}
		}

		/// <summary>
		/// Works in a pending scan and up to max reported paths; a watch that isn't started keeps
		/// them until it is.
		/// </summary>
		public void ProcessEvents(int max)
		{
			lock(this)
			{
				if(state == WatchState.Started)
				{
					// folders whose state the SyncState had to wipe are scanned again
					lock(syncState)
						lock(events)
						{
							foreach(FPath bad in syncState.BadFolders)
								events.Enqueue(bad.FullPath);
							syncState.BadFolders.Clear();
						}
					if(scanPending)
					{
						scanPending = false;
						ScanFolder(new DirectoryInfo(FullPath));
					}
					for(int i = 0; i < max; i++)
					{
						string path;
						lock(events)
						{
							if(events.Count == 0)
								break;
							path = (string)events.Dequeue();
						}
						CheckPath(path);
					}
					syncState.CommitWrites();
				}
				lock(events)
					touched = state == WatchState.Started && (scanPending || events.Count > 0);
			}
		}

		void CheckPath(string path)
		{
			FPath p = FPath.For(path);
			if(appOps.Contains(p))
			{
				// the agent's own download or delete; a file changing while it uploads is sent again
				if((FileOpType)appOps[p] == FileOpType.Upload && UploadArtifact != null)
					UploadArtifact(p);
			}
			else if(!LegalAncestors(p))
				return;
			else if(File.Exists(path))
			{
				FileInfo info = new FileInfo(path);
				if(validator.ShouldWatch(info))
					FileSeen(p, info);
			}
			else if(Directory.Exists(path))
			{
				DirectoryInfo info = new DirectoryInfo(path);
				if(validator.ShouldWatch(info))
					ScanFolder(info);
			}
			else
			{
				WatchedFile file = syncState.LookupFile(p);
				if(file != null)
					FileGone(file);
				else if(syncState.LookupFolder(p) != null)
					Scan();		// a folder went; the scan finds what was in it
			}
		}

		bool LegalAncestors(FPath path)
		{
			for(FPath p = path.Parent; p != null && p.FullPath.Length > FullPath.Length; p = p.Parent)
				if(!LegalFolder(new DirectoryInfo(p.FullPath)))
					return false;
			return true;
		}

		void ScanFolder(DirectoryInfo folder)
		{
			FPath path = FPath.For(folder.FullName);
			path.IsFolder = true;
			syncState.WatchFolder(path);

			FileSystemInfo[] entries;
			try
			{
				entries = folder.GetFileSystemInfos();
			}
			catch(Exception e)
			{
				Engine.BenignException(e, folder.FullName);
				return;
			}

			Hashtable present = new Hashtable();
			foreach(FileSystemInfo entry in entries)
			{
				present[entry.Name.ToLower()] = entry;
				if(entry is DirectoryInfo)
				{
					if(validator.ShouldWatch((DirectoryInfo)entry))
						ScanFolder((DirectoryInfo)entry);
				}
				else if(validator.ShouldWatch((FileInfo)entry))
					FileSeen(FPath.For(entry.FullName), (FileInfo)entry);
			}

			SyncStateEnumerator folders, files;
			syncState.LookupChildren(path, out folders, out files);
			foreach(WatchedFile file in files)
				if(!present.Contains(file.Name.ToLower()))
					FileGone(file);
			foreach(WatchedFolder child in folders)
				if(!present.Contains(child.FPath.Name.ToLower()))
					FolderGone(child);
		}

		void FileSeen(FPath path, FileInfo info)
		{
			WatchedFile file = syncState.LookupFile(path);
			if(file == null)
			{
				file = new WatchedFile(path);
				file.UnreportedState = FileChangeType.Add;
			}
			else if(file.LastWriteTime != info.LastWriteTime || file.UnreportedState == FileChangeType.Delete)
			{
				if(file.UnreportedState != FileChangeType.Add)
					file.UnreportedState = FileChangeType.Edit;
			}
			else
				return;

			Tracer.FormatIf(Tracer.SYNC_CHANGE, "{0}: {1}", file.UnreportedState, path);
			file.LastWriteTime = info.LastWriteTime;
			file.ScheduleReport();
			file.SaveIfModified(syncState);
		}

		void FileGone(WatchedFile file)
		{
			Tracer.FormatIf(Tracer.SYNC_CHANGE, "Gone: {0}", file.FPath);
			// the server never heard of it
			if(file.ReportedState == FileChangeType.None && file.ConfirmedState == FileChangeType.None)
				syncState.Delete(file);
			else if(file.UnreportedState != FileChangeType.Delete)
			{
				file.UnreportedState = FileChangeType.Delete;
				file.ScheduleReport();
				syncState.Store(file);
			}
		}

		/// <summary>
		/// The files in a folder that went are reported deleted; the folder's own record goes once
		/// nothing is left in it.
		/// </summary>
		void FolderGone(WatchedFolder folder)
		{
			SyncStateEnumerator folders, files;
			syncState.LookupChildren(folder.FPath, out folders, out files);
			bool empty = true;
			foreach(WatchedFile file in files)
			{
				FileGone(file);
				empty = false;
			}
			foreach(WatchedFolder child in folders)
			{
				FolderGone(child);
				empty = false;
			}
			if(empty)
				syncState.Delete(folder);
		}
		#endregion

		#region reporting
		/// <summary>
		/// Up to max changes that are due, as FileChangeInfo tables with paths relative to the
		/// watched folder; each is due again if the server doesn't confirm it in time.
		/// </summary>
		public ArrayList GetChanges(int max, string subId)
		{
			ArrayList changes = new ArrayList();
			lock(this)
			{
				WatchedFile file;
				while(changes.Count < max && (file = syncState.GetNextPendingChange()) != null)
				{
					if(file.NextReport > DateTime.UtcNow || appOps.Contains(file.FPath))
						continue;
					if(file.UnreportedState != FileChangeType.None)
					{
						file.ReportedState = file.UnreportedState;
						file.UnreportedState = FileChangeType.None;
					}
					if(file.ReportedState == FileChangeType.None)
						continue;

					FileChangeInfo change = new FileChangeInfo(fpath.GetRelpath(file.FPath));
					change.SubscriptionID = subId;
					change.ChangeType = file.ReportedState;
					change.LastWriteTime = (int)(file.LastWriteTime.ToUniversalTime() - GenUtil.Epoch).TotalSeconds;
					if(File.Exists(file.FPath.FullPath))
						change.Attributes = (int)File.GetAttributes(file.FPath.FullPath);
					changes.Add((Hashtable)change);

					file.NextReport = DateTime.UtcNow.AddMinutes(ReportTimeoutMinutes);
					syncState.Store(file);
				}
				syncState.CommitWrites();
			}
			return changes;
		}

		/// <summary>
		/// The server has the change: the file is synched unless it changed again meanwhile, and a
		/// confirmed delete takes it out of the SyncState.
		/// </summary>
		public void ConfirmFile(FPath path, FileChangeType change)
		{
			lock(this)
			{
				WatchedFile file = syncState.LookupFile(path);
				if(file == null)
					return;

				file.ConfirmedState = change;
				if(file.ReportedState == change)
					file.ReportedState = FileChangeType.None;
				file.ScheduleReport();
				if(change == FileChangeType.Delete && file.NextReport == DateTime.MaxValue)
					syncState.Delete(file);
				else
					syncState.Store(file);
				syncState.CommitWrites();
			}
		}

		/// <summary>
		/// Whether the file has a local change that is not yet reported.
		/// </summary>
		public bool ReportPending(FPath path)
		{
			WatchedFile file = syncState.LookupFile(path);
			return file != null && file.UnreportedState != FileChangeType.None;
		}

		/// <summary>
		/// Whether everything found is reported and confirmed.
		/// </summary>
		public bool IsSynched()
		{
			return !touched && UnsynchCount == 0;
		}

		/// <summary>
		/// Whether the file, or every file in the folder, is known and has no change outstanding.
		/// </summary>
		public bool IsSynched(FPath path)
		{
			if(!path.IsFolder)
			{
				WatchedFile file = syncState.LookupFile(path);
				return file != null && file.NextReport == DateTime.MaxValue;
			}

			SyncStateEnumerator folders, files;
			syncState.LookupChildren(path, out folders, out files);
			foreach(WatchedFile file in files)
				if(file.NextReport != DateTime.MaxValue)
					return false;
			foreach(WatchedFolder folder in folders)
				if(!IsSynched(folder.FPath))
					return false;
			return true;
		}
		#endregion

		#region the agent's own file operations
		public void BeginAppUpload(FPath path)
		{
			appOps[path] = FileOpType.Upload;
		}

		public void BeginAppDownload(FPath path)
		{
			appOps[path] = FileOpType.Download;
		}

		public void BeginAppDelete(FPath path)
		{
			appOps[path] = FileOpType.Delete;
		}

		public void EndAppUpload(FPath path, bool succeeded)
		{
			appOps.Remove(path);
		}

		/// <summary>
		/// A downloaded file is the server's copy, so it is kept as synched.
		/// </summary>
		public void EndAppDownload(FPath path, bool succeeded)
		{
			lock(this)
			{
				appOps.Remove(path);
				if(succeeded && File.Exists(path.FullPath))
				{
					WatchedFile file = syncState.WatchFile(path);
					file.LastWriteTime = File.GetLastWriteTime(path.FullPath);
					file.UnreportedState = FileChangeType.None;
					file.ReportedState = FileChangeType.None;
					file.ScheduleReport();
					file.SaveIfModified(syncState);
				}
			}
		}

		public void EndAppDelete(FPath path, bool succeeded)
		{
			lock(this)
			{
				appOps.Remove(path);
				WatchedFile file = succeeded ? syncState.LookupFile(path) : null;
				if(file != null)
					syncState.Delete(file);
			}
		}
		#endregion
	}
}
