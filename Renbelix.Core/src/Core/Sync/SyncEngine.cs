/*
 * Keeps a set of Watch objects, one per watched folder, stores their paths in config, and runs a
 * low-priority background thread that repeatedly processes pending events for touched watches.
 * Start sets up db4o and starts the thread. Stop signals the thread, wakes it, waits for it to end
 * and then disposes the watches. The watched table, guarded by thisLock, is the master copy.
 * SaveWatches copies it into a fresh _watches array, which is replaced and not changed in place,
 * so callers can loop over Watches without holding a lock.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Threading;

using j4o.io;

using com.db4o;
using com.db4o.config;

using Renbelix.Core.Sync;
using Renbelix.Util;

namespace Renbelix.Core.Sync
{
	public class SyncEngine : Entity
	{
		Thread scanningThread;
		private System.Threading.ManualResetEvent wakeEvent;

		/// <summary>
		/// Maps FPath.Key to its Watch, so each folder key has at most one Watch.
		/// </summary>
		Hashtable watched = new Hashtable();
		/// <summary>
		/// Starts empty, so Watches returns nothing until GetWatch or LoadWatches adds entries.
		/// </summary>
		Watch[] _watches = new Watch[0];

		bool keepScanning = true;
		private object thisLock = new object();
		
		public SyncEngine(Engine engine) : base(engine)
		{
			Export();
			
			// The thread is only created here; Start runs it, and LoadWatches runs on it.
			scanningThread = new Thread(ScanningThread);
			scanningThread.Name = "SyncEngine.ScanningThread";
			scanningThread.Priority = ThreadPriority.BelowNormal;

			// Starts unsignaled; InterruptWait sets it to cut short the scanning thread's sleeps.
			wakeEvent = new ManualResetEvent(false);
		}

		public override void Start()
		{
			ConfigDB();

			// Skips Thread.Start when the thread is already running.
			if(!scanningThread.IsAlive)
			{
				keepScanning = true;
				scanningThread.Start();
			}

			base.Start();
		}
		
		public override void Stop()
		{
            base.Stop();
            
			// The flag is cleared before the wake-up, so the loop sees it once its wait ends.
			// Abort is used only if the thread has not finished within 5000 ms.
			keepScanning = false;
			InterruptWait();
			if(!scanningThread.Join(5000)) scanningThread.Abort();
			
			// Watches are disposed only after the thread has ended or been aborted.
			foreach(Watch watch in Watches)
				watch.Dispose();
        }

		/// <summary>
		/// A list of watched file caches
		/// </summary>
		public Watch[] Watches
		{
			get
			{
				lock(this) return _watches;
			}
		}

		/// <summary>
		/// Gets and sets the current number of events pulled from Windows at a time to process.
		/// </summary>
		public int EventBlockSize
		{
			get { return Config.Get("SyncEngine.EventBlockSize", 150); }
			set { Config.Set("SyncEngine.EventBlockSize", value); }
		}

		/// <summary>
		/// Enables/disables database debugging output. Applies to new databases only.
		/// </summary>
		public bool DebugDatabase
		{
			get { return Config.Get("SyncEngine.DebugDatabase", false); }
			set { Config.Set("SyncEngine.DebugDatabase", value); }
		}
		
		/// <summary>
		/// Sets the delay between watch scans, in milliseconds
		/// </summary>
		public int WatchSleep
		{
			get { return Config.Get("SyncEngine.WatchSleep", 500); }
			set { Config.Set("SyncEngine.WatchSleep", value); }
		}
		
		/// <summary>
		/// Sets the delay between set scans, in milliseconds.
		/// </summary>
		public int WatchSetSleep
		{
			get { return Config.Get("SyncEngine.WatchSetSleep", 500); }
			set { Config.Set("SyncEngine.WatchSetSleep", value); }
		}
		
		public Watch GetWatch(FPath folder)
		{
			lock(thisLock)
			{
				// A new Watch is created and saved only when the key is missing, so repeated calls
				// for one folder return the same instance.
				Watch watch = watched[folder.Key] as Watch;
				if(watch == null)
				{
					watch = new Watch(folder);
					watched[folder.Key] = watch;
					SaveWatches();
				}
				return watch;
			}
		}

		public void DestroyWatch(FPath path)
		{
			// An unknown path gives null, which the overload below ignores.
			DestroyWatch(watched[path.Key] as Watch);
		}

		public void DestroyWatch(Watch watch)
		{
			if(watch != null)
			{
				lock(thisLock)
				{
					// The watch is removed and the config saved before Destroy runs on it.
					watched.Remove(watch.FPath.Key);
					SaveWatches();
					watch.Destroy();
				}
			}
		}
		
		public bool IsWatched(FPath path)
		{
			foreach(Watch watch in Watches)
				if(watch.FPath.IsAncestorOf(path))
					return true;
			
			return false;
		}
		
		/// <summary>
		/// Forces all files to be traced (adds them to the log)
		/// </summary>
		/// <param name="unsynched">If true, only unsynchronized files are traced</param>
		public void TraceItems(bool unsynched)
		{
			Tracer.Trace("~~~~BEGIN FILE TRACE (up to "+SyncState.TraceMax+" files per backup)");
			foreach(Watch watch in Watches)
				if(watch.SyncState != null)
					watch.SyncState.TraceItems(unsynched);
			Tracer.Trace("~~~~END FILE TRACE");
		}
		
		private void ScanningThread()
		{
			Tracer.TraceIf(Tracer.SYNC_SCAN, "SyncEngine.ScanningThread starting");
			try
			{
				LoadWatches();				
				while(keepScanning)
				{
					// Loops over a snapshot, so a watch added mid-pass is scanned on the next
					// pass.
					foreach(Watch watch in Watches)
					{
						if(watch.Touched)
						{
							try
							{
								watch.ProcessEvents(EventBlockSize);
								
								// Reset clears an earlier signal, so the wait lasts its full time
								// unless InterruptWait fires during it. With the default of 500 it
								// waits 500 × Engine.SleepUnit.
								wakeEvent.Reset();
								wakeEvent.WaitOne(WatchSleep * Engine.SleepUnit, false);
							}
							catch(Exception e)
							{
								// An error in one watch is reported, and the loop goes on to the
								// next watch.
								Engine.UnexpectedException(e);
							}
						}
					}

					wakeEvent.Reset();
					wakeEvent.WaitOne(WatchSetSleep * Engine.SleepUnit, false);
				}
			}
			catch(ThreadAbortException)
			{
			}
			catch(Exception e)
			{
				Engine.UnexpectedException(e);
			}
			finally
			{
				Tracer.TraceIf(Tracer.SYNC_SCAN, "SyncEngine.ScanningThread finished");
			}
		}

		private void InterruptWait()
		{
			wakeEvent.Set();
		}

		private void SaveWatches()
		{
			lock(thisLock)
			{
				StringBuilder sb = new StringBuilder();
				foreach(Watch watch in watched.Values)
				{
					// Entries are joined with '|', for example "A|B". LoadWatches splits on the
					// same character.
					if(sb.Length > 0) sb.Append('|');
					sb.Append(watch.FullPath);
				}
					
				Config.Set("SyncEngine.WatchedFolders", sb.ToString());
	            
				// Builds a new array and swaps it in, so arrays already handed out stay the same.
				Watch[] ws = new Watch[watched.Count];
				watched.Values.CopyTo(ws, 0);
				_watches = ws;
			}
		}

		private void LoadWatches()
		{
			string paths = Config.Get("SyncEngine.WatchedFolders", "");
			foreach(string path in paths.Split('|'))
			{
				// Splitting an empty setting gives one empty string, which is skipped here.
				if(path != String.Empty)
				{
					// GetWatch calls SaveWatches, so the setting is rewritten once for each loaded
					// path.
					Watch watch = GetWatch(FPath.For(path));
					watch.SyncState.Defrag();
				}
			}
		}

		private void ConfigDB()
		{
			// Changes db4o's global configuration, so it affects databases opened after Start.
			Configuration config = Db4o.Configure();
			
			// general behaviour
			config.AutomaticShutDown(true);
			config.ExceptionsOnNotStorable(true);

			// debugging
			DebugDatabase = false;
			if(DebugDatabase)
			{
				config.MessageLevel(4);
				config.SetOut(new PrintStream(System.Console.Out));
			}

			// safety
			config.FlushFileBuffers(true);
			config.WeakReferences(false);
			
            // general classes
            config.ObjectClass(typeof(FPathBox)).Translate(new FPathBoxTranslator());
			
			// SyncData
            ObjectClass property = config.ObjectClass(typeof(WatchedItem));
			// Deletes and updates of a WatchedItem cascade to the objects it refers to. The key
			// fields are indexed for lookups.
			property.CascadeOnDelete(true);
			property.CascadeOnUpdate(true);
			property.ObjectField("_key").Indexed(true);
            property.ObjectField("_parentKey").Indexed(true);
            
            property = config.ObjectClass(typeof(WatchedFile));
            property.ObjectField("_nextReport").Indexed(true);
            
            property = config.ObjectClass(typeof(System.Collections.Specialized.StringCollection));
            property.CascadeOnActivate(true);
            property.CascadeOnDelete(true);
            property.CascadeOnUpdate(true);

			property = config.ObjectClass(typeof(DBStats));
			property.CascadeOnActivate(true);
			property.CascadeOnDelete(true);
			property.CascadeOnUpdate(true);
		}
	}
}
