using System;
using System.Collections;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using System.Xml.Serialization;

using Renbelix.Protocol;
using Renbelix.Core.Eventing;
using Renbelix.Util;
using Renbelix.Core.Activity;
using Renbelix.Core.Notification;
using Renbelix.Core.Sharing.Filters;
using Renbelix.Core.Sync;

namespace Renbelix.Core.Sharing
{
	/// <summary>
	/// Manager of file transfer threads and file operations.
	/// </summary>
	public class FileMover: Entity
	{
	

		bool suspended = false;	// all file ops suspended
		bool isDispatching = false;
		bool isRunning = false;
		bool _transferring = false;			// are file ops being transferred?

		ProblemFiles _problemFiles;

		ActivityMonitor _activityMonitor;
	

		ArrayList workers;				// FileOps being serviced
		Queue opQueue;					// queued FileOps
		Queue opDownloadQueue;			// downloaded FileOps

		Thread dispatchThread;			// thread that services work queue
		Thread opRunnerThread;			// thread that services worker threads

		FileOp.ErrorHandler opErrorHandler;
		EventHandler stateChangeHandler;
		EventHandler opProgressHandler;
		DateTime lastClientActivityEventFired = DateTime.MinValue;
		ClientActivityInfo lastClientActivity;		// the counts last sent

		Thread clientActivityMonThread;
		Thread problemFileThread;

		bool _FailedUploadMov = false;

		public FileMover(Engine engine) : base(engine)
		{
			opQueue = new Queue();
			opDownloadQueue = new Queue();
			workers = new ArrayList(ThreadPoolSize);
			opErrorHandler = new FileOp.ErrorHandler(OnError);
			stateChangeHandler = new EventHandler(OnStateChange);
			opProgressHandler = new EventHandler(OnFileOpProgress);

			dispatchThread = new Thread(new ThreadStart(Dispatch));
			dispatchThread.Name = "FileMover.Dispatch";
			dispatchThread.Priority = ThreadPriority.BelowNormal;

			opRunnerThread = new Thread(new ThreadStart(OpRunner));
			opRunnerThread.Name = "FileMover.OpRunner";
			opRunnerThread.Priority = ThreadPriority.Lowest;

			clientActivityMonThread = new Thread(new ThreadStart(ClientActivityMon));

			problemFileThread = new Thread(new ThreadStart(ProblemFileProcessor));
		
			Export();
		}
	

		#region Startup and shutdown
		public override void Start()
		{

			if (clientActivityMonThread.IsAlive == false)
				clientActivityMonThread.Start();

			if (problemFileThread.IsAlive == false)
				problemFileThread.Start();

			if (dispatchThread.IsAlive == false)
				dispatchThread.Start();

			if (opRunnerThread.IsAlive == false)
				opRunnerThread.Start();

			base.Start();
		}

		public override void Stop()
		{
			// The queues are cleared before the threads are aborted, so nothing new is dispatched
			// while shutdown is in progress.
			base.Stop();
	
			lock (opQueue.SyncRoot)
				opQueue.Clear();

			lock (opDownloadQueue.SyncRoot)
				opDownloadQueue.Clear();

			if (dispatchThread != null && dispatchThread.IsAlive)
			{
				dispatchThread.Abort();
				dispatchThread.Join(1000);
			}

			workers.Clear();

			if (opRunnerThread != null && opRunnerThread.IsAlive)
			{
				opRunnerThread.Abort();
				opRunnerThread.Join(1000);
			}
		}
		#endregion

		#region Mining for work
		/// <summary>
		/// Matching ops are only marked as cancelled, not removed from the queues. OnStateChange
		/// checks Cancel before queueing an op again or logging it.
		/// </summary>
		public void CancelAll(string token)
		{
			lock (opQueue.SyncRoot)
				foreach(FileOp op in opQueue)
					if (op.Token == token)
					{
						op.Cancel = true;
					}
			lock (opDownloadQueue.SyncRoot)
				foreach(FileOp op in opDownloadQueue)
					if (op.Token == token)
					{
						op.Cancel = true;
					}
			lock(workers)
			{
				foreach(FileOp op in workers)
					if (op.Token == token)
					{
						op.Cancel = true;
					}
			}
		}

		/// <summary> 
		///	If the local artifact is currently being serviced, mark it as changed
		///	so that it gets transferred again.
		/// </summary>

		public void UploadArtifact(FPath path) 
		{
			string local = path.FullPath;

			// Check to see if the file we're retrying is in the current working queue

			lock (workers)
			{
				// Only the first worker with this local path is marked as changed. Queued ops that
				// are not yet in workers are not affected.
				foreach (FileOp op in workers)
				{
					if (op.LocalFile == local)
					{
						op.Changed();
						break;
					}
				}
			}
		}

		public void Flush()
		{
			// Flush discards all queued and pooled ops and leaves the mover suspended until
			// Resume. Resume does not restore the discarded ops.
			suspended = true;
			
			lock (opDownloadQueue.SyncRoot)
				opDownloadQueue.Clear();

			lock (opQueue.SyncRoot)
				opQueue.Clear();

			lock (workers)
				workers.Clear();
		}

		public void Resume()
		{
			if (suspended)
			{
				suspended = false;
			}
		}

		/// <summary>
		/// Checks if we can write to the specified path, and if we can't
		/// we may have already fixed this, so retry uploading the file.
		/// We need to do this since its checking every x seconds, even if
		/// there's no change or if its waiting for the flag to be set
		/// before restarting.
		/// </summary>
		/// <param name="path">The path of the file to check</param>
		/// <returns>True if this file can be accessed and/or contains writeable
		/// folders, otherwise False to stop the repetition.
		/// </returns>
		public bool CanWritePath(string path) 
		{
			try 
			{
				FPath fpath = FPath.For(path, true);	// lets us do both files and folders
				if (!fpath.IsFolder)
				{
					fpath = fpath.Parent;	// it gives us back the parent if there's no file, but our code is modifying the path...
				}
	
				// Check if this folder is writeable otherwise, create the folders (since they don't exist)
				if (Filter.CheckFolder(fpath.FullPath) != Filter.Results.NotFixed) 
				{
					// Go backwards until we hit a folder that's real, and then
					// create a test file there.
					while (!Directory.Exists(fpath.FullPath)) 
					{
						fpath = fpath.Parent;
					}
				}
	
				// A uniquely named file is created and deleted at once, which shows write access
				// without touching user files. Any failure returns false.
				string tempDestFile = Path.Combine(fpath.FullPath, FileOp.GetUniqueName() + ".tmp");
				StreamWriter tw = File.CreateText(tempDestFile);
				tw.Close();
				File.Delete(tempDestFile);
	
				return true;
			} 
			catch (Exception e) 
			{
				Engine.BenignException(e, "CanWritePath returning false");
				return false;
			}
		}
		#endregion

		#region Status

		public bool FailedUploadMov 
		{
			get {
				return _FailedUploadMov;
			}
			set {
				_FailedUploadMov = value;
			}
		}
		public bool Suspended
		{
			get
			{
				return suspended;
			}
		}


		public bool Busy
		{
			get	
			{
				return (Idle == false);
			}
		}

		public bool Idle
		{
			get	
			{
				// The counts are read without locks, so the result is a snapshot that can already
				// be stale.
				return ((OpsQueued == 0) && (workers.Count == 0));
			}
		}

		public bool IsFullyLoaded
		{
			get {
				return OpsQueued >= TargetQueueDepth;
			}
		}

		public int TargetQueueDepth
		{
			get	{ return Config.Get("FileMover.TargetQueueDepth", 128); }
			set	{ Config.Set("FileMover.TargetQueueDepth", value); }
		}
		
		public int ThreadPoolSize
		{
			get	{ return Config.Get("FileMover.ThreadPoolSize", 1); }
			set	{ Config.Set("FileMover.ThreadPoolSize", value); }
		}

		public int OpsQueued
		{
			get	
			{
				return (opQueue.Count + opDownloadQueue.Count);
			}
		}

		internal ProblemFiles ProblemFiles
		{
			get {
				if (_problemFiles == null)
				{
					// The lookup is done on first use and cached after that.
					_problemFiles = (ProblemFiles)Engine.GetLocalEntity("ProblemFiles");
				}
				return _problemFiles;
			}
		}

		internal ActivityMonitor ActivityMonitor
		{
			get {
				if (_activityMonitor == null)
				{
					_activityMonitor = (ActivityMonitor)Engine.GetLocalEntity("ActivityMonitor");
				}
				return _activityMonitor;
			}
		}

		internal bool Transferring
		{
			get { return _transferring; }
			// The event fires only when the value actually changes, so repeated setAction calls do
			// not flood listeners.
			set { 
			    if (_transferring != value)
			    {
				_transferring = value;
				OnStatusChange(_transferring);
			    }
			}
		}

		public int RetryPeriod
		{
			get	{ return( Config.Get("FileMover.RetryPeriod", 15000 )); }
			set { Config.Set("FileMover.RetryPeriod", value); }
		}
		#endregion

		#region Configuration
		public int WorkQueueLimit
		{
			get	{ return( Config.Get("FileMover.WorkQueueLimit", 5)); }
			set	{ Config.Set("FileMover.WorkQueueLimit", value); }
		}

		#endregion

		#region Notifications
		public event RemoteEventHandler StatusChange;

		protected void OnStatusChange(bool working)
		{
		        Tracer.TraceIf(Tracer.FILE_MOVER,"FileMover.Transferring=", working);
			if (StatusChange != null) StatusChange(
				new RemoteEventArgs(this, "StatusChange", working));
		}

		public event RemoteEventHandler FileProgress;

		protected void OnFileProgress(FileProgressEventArgs e)
		{
			// Progress is sent only while Transferring. RemainQueued counts both queues but not
			// ops already in workers.
			if (FileProgress != null && Transferring)
			{
				e.RemainQueued = opQueue.Count + opDownloadQueue.Count;
				FileProgress(new RemoteEventArgs(this, "FileProgress", e));
			}
		}
		
		public delegate void ClientActivityHandler(ClientActivityInfo arg);
		public event ClientActivityHandler ClientActivityChange;
		protected void OnClientActivityChanged(ClientActivityInfo arg)
		{
			if (ClientActivityChange != null)
				Invoker.FireRemoteEvent(this, "ClientActivityChange", ClientActivityChange, new object[] { arg } );
		}

		[Serializable]
		public class FileProgressEventArgs : EventArgs
		{
			string				local;
			FileOpType			opType;
			int					percent;

			public string Local
			{
				get	{ return(local); }
			}

			public FileOpType Type
			{
				get	{ return(opType); }
			}

			public int PercentComplete
			{
				get	{ return(percent); }
			}
			
			int remain = 0;
			public int RemainQueued
			{
				get	{ return(remain); }
				set { remain = value; }
			}

			internal FileProgressEventArgs(FileOp op)
			{
				local = op.LocalFile;
				opType = op.Type;
				percent = op.PercentComplete;
			}
		}
		#endregion

		#region Scheduling
		internal void QueueFileOp(FileOp op)
		{
		        Tracer.FormatIf(Tracer.FILE_MOVER && Tracer.DETAILED,
			    "QueueFileOp: {0} file '{1}' remoteURL=[{2}]", op.Type, op.LocalFile, op.RemoteUrl);
			
			if (op.Type == FileOpType.Download)
			{
				lock (opDownloadQueue.SyncRoot)
				{
					opDownloadQueue.Enqueue(op);
					op.RetryCount++;
					op.CurrentState = FileOp.State.Queued;
				}
			}
			else
			{
				lock (opQueue.SyncRoot)
				{
					opQueue.Enqueue(op);
					op.RetryCount++;
					op.CurrentState = FileOp.State.Queued;
				}
			}

			try
			{
				// Start starts each thread only if it is not alive. A thread that has already
				// ended cannot be started again, and the ThreadStateException this raises is
				// ignored, so queueing never fails here.
				if (Running == false)
				{
					Start();
				}
			} 
			catch (System.Threading.ThreadAbortException) {} 
			catch (System.Threading.ThreadStateException) {}
		}

		/// <summary>
		/// Retry a problem file. This is normally invoked by an app.
		/// </summary>
		/// <param name="fpath"></param>
		public void RetryProblemFile(FPath fpath)
		{
			// The lock on this makes the check and the removal one step for callers of this
			// method.
			lock(this)
			{
				if (this.ProblemFiles.IsProblemFile(fpath))
				{
					FileOp op = this.ProblemFiles.Remove(fpath);

					Tracer.FormatIf(Tracer.PROBLEM_FILES || Tracer.FILE_MOVER, "Retry problem file '{0}'", op.LocalFile);
				
					op.Cancel = false;
					op.UseShadowCopy = false;
					QueueFileOp(op);
				}
			}
		}

		#endregion

		#region Implementation -- Events
		void OnError(FileOp op, Exception ex, bool network)
		{
			// Uploads are classified before being handed to ProblemFiles. A file classed as
			// Missing is not kept for periodic retry.
			if (op.Type == FileOpType.Upload)
			{
				op.ClassifyFileForRetry(ex);

				if (op.FileClass != FileOpClass.Missing)
					this.ProblemFiles.Add(op);
			}

			if (op.Type == FileOpType.Download)
			{
				string description = "FileMover.FileOpError.Download";
				AlertInfo alert = new AlertInfo(description, ex.Message, op.LocalFile);
				Alerts alerts = (Alerts) Engine.GetLocalEntity("Alerts");
				alerts.PostAlert(alert);

				// Network failures are left to the retry logic. Only other failures trigger a
				// check of whether the local file can be opened and a report back to the sync
				// state.
				if (network== false)
				{
					ReportBackOnFailure(op);
				}
			}
		}

		void OnStateChange(object sender, EventArgs args)
		{
			// This flag is reset on every state change of any op, so it reflects only the most
			// recent terminal state.
			this.FailedUploadMov = false;

			FileOp op = (FileOp) sender;

		        switch (op.CurrentState)
			{
				// These are the in-progress states. Every other state is treated as finished and
				// detaches the op from the pool.
				case FileOp.State.Queued:
				case FileOp.State.Uploading:
				case FileOp.State.Replacing:
				case FileOp.State.Adding:
				case FileOp.State.Deleting:
				    break;

				default:
				    Detach(op);

				    if (op.CurrentState == FileOp.State.Uploaded) {
				    	// A successful upload clears any earlier problem entry for the same file.
				    	this.ProblemFiles.Remove(FPath.For(op.LocalFile, false));
				    }

				    if (op.CurrentState == FileOp.State.Failed && op.FailedUpload)
				    {
					    this.FailedUploadMov = true;
				    }

				    // RetryCount is raised on every QueueFileOp, so the first queueing sets it to
				    // 1. A failed op is therefore queued again at counts 1 and 2 and runs at most
				    // 3 times. After that, an upload stays only with ProblemFiles, which OnError
				    // added it to.
				    if (op.Cancel == false
				     && op.CurrentState == FileOp.State.Failed
				     && op.RetryCount < 3)
				    	QueueFileOp(op);

				    // Activity is logged only for ops that were not cancelled and did not fail.
				    if (op.Cancel == false && op.CurrentState != FileOp.State.Failed)
				    {
					switch (op.Type)
					{
						case FileOpType.Download:
							if (op.CurrentState == FileOp.State.Replaced
								|| op.CurrentState == FileOp.State.Added)
							{
								ActivityMonitor.QueueLog("FileMover.DownloadFile", op.LocalFile);
							}
							if (op.Fat32Restricted)
							{
								ActivityMonitor.QueueLog("FileMover.Fat32Restricted", op.LocalFile);
							}
							break;

						case FileOpType.Upload:
							if (op.CurrentState == FileOp.State.Uploaded)
							{
								ActivityMonitor.QueueLog("FileMover.BackupFile", op.LocalFile);
							}
							break;

						case FileOpType.Delete:
							if (op.CurrentState == FileOp.State.Deleted)
							{
								ActivityMonitor.QueueLog("FileMover.DeleteFile", op.LocalFile);
							}
							break;
					}
				    }
				    op = null;

				    break;
		        }
		}

		void OnFileOpProgress(object sender, EventArgs args)
		{
			OnFileProgress(new FileProgressEventArgs((FileOp) sender));
		}
		#endregion

		#region Implementation -- Helpers

		/// <summary>
		/// Check the file to see if we're able to open it.  If we find a file that Ace is monitoring but cannot open,
		/// due to it being locked from some other process (like backup), then we're going to have to say we couldn't
		/// get it at this time and try reporting it again.
		/// 
		/// </summary>
		/// <param name="op"></param>
		private void ReportBackOnFailure(FileOp op) {
			FileSystemItem fsi = null;
			try
			{
				fsi = new FileSystemItem(FPath.For(op.LocalFile));
			} 
			catch (PathTooLongException e)
			{
				Tracer.FormatIf(Tracer.FILE_MOVER, "Couldn't complete the ReportBackOnFailure logic. The path of the file is too long: "+e.Message);
				return;
			}

			bool fileNotOpenable = false;
			// If this file's monitored, then we should try opening it up. We have to do try to do this locally since we're using, for instance, the FileOp.LocalFile rather than LocalPath, which has the drive path and share path removed.
			SyncEngine selocal = (SyncEngine)Engine.GetLocalEntity("SyncEngine");
			if (selocal.IsWatched(FPath.For(op.LocalFile))) 
			{
				FPath watchedPath = null;
				// If several watches contain the file, the last matching one in the Watches order
				// is used.
				foreach (Watch watch in selocal.Watches)
				{
					if (watch.FPath.IsAncestorOf(FPath.For(op.LocalFile)))
					{
						watchedPath = watch.FPath;
					}
				}
				
				Watch w = selocal.GetWatch(watchedPath);
				
				// If the monitoring level is none, don't bother trying . It won't create a temp, so we'll never know if it's accessible or not.
				// Also, don't try if it's a temporary file, since we won't be watching that file yet.
				if (w.State != WatchState.None && !w.StartedTemp && !w.VolumeMissing) 
				{
					try 
					{
						fileNotOpenable = false;
						FileStream fs = new FileStream(op.LocalFile, FileMode.Open, FileAccess.Read);
						fs.Close();
					} 
					catch (FileNotFoundException e)
					{
						Tracer.FormatIf(Tracer.FILE_MOVER, e.Message);
						fileNotOpenable = true;
					}
					catch (UnauthorizedAccessException e)
					{
						Tracer.FormatIf(Tracer.FILE_MOVER, e.Message);
						fileNotOpenable = true;
					}
					catch ( Exception e )
					{
						Tracer.FormatIf(Tracer.FILE_MOVER, e.Message);
						fileNotOpenable = true;
					}

					WatchedFile wf = w.SyncState.WatchFile(FPath.For(op.LocalFile));
					// An unopenable file is marked Error with the current time. An openable one is
					// reset to None with its real last write time, and in both cases a report is
					// scheduled and saved.
					if (fileNotOpenable) 
					{			
						wf.UnreportedState = FileChangeType.Error;
						wf.LastWriteTime = DateTime.Now;

						wf.ScheduleReport();
						wf.SaveIfModified(w.SyncState);						
					} 
					else 
					{
						wf.UnreportedState = FileChangeType.None;
	
						// Update file info in the database -- We have to do it directly instead of querying the file via the watchfile.
						wf.LastWriteTime = fsi.File.LastWriteTime;
						wf.ScheduleReport();
						wf.SaveIfModified(w.SyncState);
					}
				}
			}
		}

		void setAction(ActionType type, bool state)
		{
			switch (type)
			{
				case ActionType.Dispatching:
					isDispatching = state;
					break;
				case ActionType.Running:
					isRunning = state;
					break;
			}
			// Transferring is always false while suspended, whatever the two activity flags say.
			Transferring = !suspended && (isDispatching || isRunning);
		}
		

		/// <summary>
		/// Move FileOps from OpQueue to workers as capacity permits
		/// </summary>
		/// <remarks>
		/// We'd like to make dispatching a natural part of the worker
		/// thread iteration logic (to simplify code). But we need to
		/// be able to abort looking for more work as soon as the suspended
		/// flag is set. One way to organize this: when a worker finishes
		/// an op, it could check for more work ... and the suspend switch 
		/// could simply stop the IO threads. This avoids a background
		/// thread that either burns CPU polling or that sleeps and might
		/// miss a file system event while sleeping.
		/// </remarks>
		void Dispatch()
		{
			try
			{
				int prevOpCount = 0;
				int prevworkerCount = 0;

				while (true)
				{
					try
					{
						if (suspended == false)
						{
							// Downloads always go first. The source queue is chosen again on every
							// pass, so a download queued while uploads wait is taken on the next
							// pass rather than after the upload backlog is drained.
							Queue q = opDownloadQueue;

							// WorkQueueLimit (default 5) caps how many ops sit in workers at once.
							// It is separate from ThreadPoolSize, because OpRunner runs only one
							// op at a time.
							while ((opDownloadQueue.Count > 0 || opQueue.Count > 0 )&& workers.Count < WorkQueueLimit)
							{
								if (opDownloadQueue.Count > 0)
									q = opDownloadQueue;
								else
									q = opQueue;

								FileOp op = null;
								lock (q.SyncRoot)
								{
									// The count is checked again under the lock because the queue
									// may have been cleared by Stop or Flush since the outer test.
									if (q.Count > 0)
										op = (FileOp) q.Dequeue();
								}

								if (op != null)
								{
									// These handlers are removed again in Detach. Without that, an
									// op that is requeued and dispatched again would gain a second
									// set of handlers and raise every event twice.
									op.FileSystemError += opErrorHandler;
									op.NetworkError += opErrorHandler;
									op.StateChange += stateChangeHandler;
									op.Progress += opProgressHandler;

									lock (workers)
									{
										// Downloads go to the head of workers because OpRunner
										// always runs workers[0]. A new download therefore runs
										// before uploads that were already waiting.
										if (op.Type == FileOpType.Download)
											workers.Insert(0,op);
										else
											workers.Add(op);
										
										op = null;
									}
								}
								Thread.Sleep(0);
							}

							// The counts are compared with the previous pass so that tracing and
							// status changes happen only on a transition, not every 5 ms.
							if (prevOpCount != (opQueue.Count + opDownloadQueue.Count)  ||
				    				prevworkerCount != workers.Count)
							{
								Tracer.FormatIf(Tracer.FILE_MOVER, "FileMover: {0} FileOps in progress, {1} in queue",
									workers.Count, opQueue.Count + opDownloadQueue.Count);

								// Dispatching becomes true when work appears after an empty pass,
								// and false only once both queues and workers are all empty.
								if (prevOpCount == 0 && prevworkerCount == 0 )
								{
									setAction(ActionType.Dispatching, true);
								}
								else if (opDownloadQueue.Count == 0 && opQueue.Count == 0 &&
				    					 workers.Count == 0 )

								{
									setAction(ActionType.Dispatching, false);
								}
							}

							prevOpCount = opQueue.Count + opDownloadQueue.Count;
							prevworkerCount = workers.Count;
						}
						Thread.Sleep(5);
					}
					catch (ThreadAbortException abort)
					{
						// The abort is rethrown so the inner catch-all cannot swallow it; the
						// outer handler then ends the thread quietly.
						throw abort;
					}
					catch(Exception e)
					{		
						// Any other error is logged and the loop keeps going, so one bad op does
						// not stop dispatching.
						Engine.UnexpectedException(e);
					}
				}
			}
			catch (ThreadAbortException) {}
			catch(Exception e)
			{
				Engine.FatalException(e);
			}
		}

		/// <summary>
		/// Remove op from pool queue
		/// </summary>
		/// <param name="op">The op to remove</param>
		void Detach(FileOp op)
		{
			lock (workers)
			{
				if (workers.Contains(op))
					workers.Remove(op);
			}

			op.FileSystemError -= opErrorHandler;
			op.NetworkError -= opErrorHandler;
			op.StateChange -= stateChangeHandler;
			op.Progress -= opProgressHandler;
		}

		/// <summary>
		/// Thread that services worker threads
		/// </summary>
		/// <remarks>
		/// Timeslicing would be better implemented by tracking how much
		/// time the current op got.
		/// </remarks>
		void OpRunner()
		{
			try
			{
				MoverStats    stats = null;
                
				while (true)
				{
					if (suspended == false)
					{
						if (stats == null)
						{
							stats = new MoverStats();
						}

						FileOp op = null;
						lock (workers)
						{
							// Only the head of workers is run. The op leaves workers through
							// Detach, which OnStateChange calls when the op reaches a state
							// outside the active ones.
							if (workers.Count > 0)
								op = workers[0] as FileOp;
						}

						if (op != null)
						{
							stats.BeginOp();
							// Running is set around the op so that Transferring stays true while
							// an op runs, even if Dispatching has already been cleared.
							setAction(ActionType.Running, true);
							op.Run(stats);
							setAction(ActionType.Running, false);
							stats.EndOp();
							// Stats are reported only for ops that did not fail. A fresh
							// MoverStats is made for each op.
							if(op.CurrentState != FileOp.State.Failed)
							{
								stats.Report();
							}

							stats = null;
							op = null;
						}
					}

					Thread.Sleep(2);
				}
			}
			catch (ThreadAbortException) {}
			catch(Exception e)
			{
				Engine.FatalException(e);
			}
		}

		void ClientActivityMon()
		{
			try
			{
				System.Threading.Thread.CurrentThread.Name = "FileMover.ClientActivityMon";
				System.Threading.Thread.CurrentThread.IsBackground = true;
				while (true)
				{
					try
					{
						UpdateClientActivityInfo();
					}
					catch (ThreadAbortException abort)
					{
						throw abort;
					}
					catch (Exception e)
					{
						Engine.UnexpectedException(e);
					}
					Thread.Sleep(1000);
				}
			}
			catch (ThreadAbortException) {}
		}

		/// <summary>
		/// Counts the uploads, downloads and deletes (tasks) that are queued or in progress, and
		/// raises ClientActivityChange when a count differs from those last sent.
		/// </summary>
		void UpdateClientActivityInfo()
		{
			ArrayList ops = new ArrayList();
			lock (opQueue.SyncRoot)
				ops.AddRange(opQueue);
			lock (opDownloadQueue.SyncRoot)
				ops.AddRange(opDownloadQueue);
			lock (workers)
				ops.AddRange(workers);

			ClientActivityInfo info = new ClientActivityInfo();
			foreach (FileOp op in ops)
			{
				switch (op.Type)
				{
					case FileOpType.Upload: info.Uploads++; break;
					case FileOpType.Download: info.Downloads++; break;
					default: info.Tasks++; break;
				}
			}

			if (lastClientActivity != null && lastClientActivity.Uploads == info.Uploads
				&& lastClientActivity.Downloads == info.Downloads && lastClientActivity.Tasks == info.Tasks)
				return;
			lastClientActivity = info;
			lastClientActivityEventFired = DateTime.Now;
			OnClientActivityChanged(info);
		}

		void ProblemFileProcessor()
		{
			try
			{
				// set thread name and priority
				System.Threading.Thread.CurrentThread.Name = "FileMover.ProblemFileProcessor";
				System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.BelowNormal;
				// As a background thread it does not keep the process alive.
				System.Threading.Thread.CurrentThread.IsBackground = true;					// don't crash if we remain running

		
				// RetryPeriod (default 15000 ms) is read once, so a changed value takes effect
				// only when this thread starts again.
				int probFilePeriod =  this.RetryPeriod;
				while (true)
				{
					try 
					{
						ArrayList probFiles = this.ProblemFiles.GetProblemFileOps();
						foreach(FileOp op in probFiles)
						{
							// Inaccessible files and ops still queued or uploading are left in ProblemFiles.
							// All others are removed and queued again on each period.
							if (op.FileClass != FileOpClass.Inaccessible && 
							    op.CurrentState != FileOp.State.Uploading &&
							    op.CurrentState != FileOp.State.Queued)
							{
							Tracer.FormatIf(Tracer.PROBLEM_FILES || Tracer.FILE_MOVER,
									"Retry problem file '{0}'", op.LocalFile);

								op.Cancel = false;
								if (op.UseShadowCopy)
								{
									op.UseShadowCopy = false;
								}	

								this.ProblemFiles.Remove(op);
								QueueFileOp(op);
							}
						}	
					}
					catch(Exception e)
					{		
						Engine.UnexpectedException(e);
					}
				
					Thread.Sleep(probFilePeriod);
				}
			}
			catch(ThreadAbortException ex)
			{
				Engine.BenignException(ex);
			}
			catch(Exception e)
			{
				Engine.UnexpectedException(e);
			}
		}
		#endregion


	}
}
