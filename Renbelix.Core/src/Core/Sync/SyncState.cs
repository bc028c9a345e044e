/*
 * Keeps the watch state for one named watch in a db4o file, holding one WatchedFolder per watched
 * folder and a single DBStats record, while per-folder file records live in FolderState objects
 * that are opened on demand and kept in a FolderStateCache. A background query thread cycles
 * through the folders through queryStack, asks each FolderState for changed files and puts them on
 * the synchronized toReport queue, which callers drain with GetNextPendingChange. Writes to the
 * main database are counted in uncommitCount and committed in batches by CommitWrites, and Defrag
 * rewrites the file once enough writes have built up. FPathBoxTranslator lets db4o store an
 * FPathBox as a prefixed string, and SyncStateEnumerator wraps a db4o result set for callers.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using j4o.lang;
using System.IO;
using System.Threading;

using com.db4o;
using com.db4o.config;
using com.db4o.query;

using Renbelix.Protocol;
using Renbelix.Util;

namespace Renbelix.Core.Sync
{
	/// <summary>
	/// Where the shown code nests locks, it takes lock(this) first and then _folders or folderCache
	/// inside it.
	/// </summary>
	public class SyncState : System.MarshalByRefObject, IDisposable
	{
		/// <summary>
		/// The query thread and GetNextPendingChange both pause while this is true. Setting it
		/// false during a copy makes the Defrag loop stop early.
		/// </summary>
		private bool _defragging = false;
		/// <summary>
		/// Counts Set and Delete calls on the main database since the last commit. CommitWrites
		/// commits once this reaches 200.
		/// </summary>
		private int uncommitCount = 0;

		/// <summary>
		/// The query thread stops fetching while 50 or more files are waiting to be reported.
		/// </summary>
		const int RequeryThreshold = 50;
		/// <summary>
		/// Each fetch asks for RequeryMax minus the number already queued, so the queue is topped
		/// up towards 100. The query thread also uses this value as a sleep in milliseconds.
		/// </summary>
		const int RequeryMax = 100;
		private string _name;
		private string _folder;
		private string _filespec;
		private ObjectContainer database;
		private DBStats _dbStats = null;
		
		/// <summary>
		/// Maps FPath.Key to HFolder. LoadFolders creates it, so the constructor must call
		/// LoadFolders before anything locks or reads it.
		/// </summary>
		private HybridDictionary _folders;
		private FolderStateCache folderCache;

		/// <summary>
		/// The query thread adds to this queue and GetNextPendingChange takes from it on other
		/// threads, which is why it is wrapped with Queue.Synchronized.
		/// </summary>
		private Queue toReport = Queue.Synchronized(new Queue());

		/// <summary>
		/// Guarded by lock(this). The HFolder.Querying flag stops a folder from being pushed twice.
		/// </summary>
		private Stack queryStack = new Stack();					// folders that need querying

		private Thread changeQueryThread;
		private bool runQueryThread = true;

		/// <summary>
		/// A named mutex is shared across the whole system under that name. That makes GetChanges
		/// calls from every SyncState, even in other processes, run one at a time.
		/// </summary>
		private Mutex queryMutex;

		/// <summary>
		/// Paths of FolderStates that reported NeedsRescan; the query thread adds to it.
		/// </summary>
		internal ArrayList BadFolders = new ArrayList();
		private DateTime lastPurge = DateTime.UtcNow;

		/// <summary>
		/// The order of steps matters here. The directory must exist before the database file is
		/// opened in it, LoadFolders needs the open database, and the query thread starts last so
		/// that it sees the loaded folders.
		/// </summary>
		public SyncState(string folder, string name)
		{
			_name = name;
			_folder = Path.Combine(folder, name);
			folderCache = new FolderStateCache(10, name);

			Directory.CreateDirectory(_folder);

			_filespec = Path.Combine(Folder, name + ".RenbelixWatchState");

			database = Db4o.OpenFile(Filespec);

			LoadFolders();

			queryMutex = new Mutex(false, "SyncState.QueryThread");

			changeQueryThread = new Thread(new ThreadStart(QueryThread));
			changeQueryThread.Start();
		}

		~SyncState()
		{
			Dispose();
		}

		/// <summary>
		/// The database != null check means a later call only suppresses finalization. The query
		/// thread is stopped before any FolderState is disposed, so it cannot use one that has
		/// already been torn down.
		/// </summary>
		public void Dispose()
		{
			Tracer.TraceIf(Tracer.SYNC_DB, "Disposing SyncState ",Name);
			GC.SuppressFinalize(this);
			
			if(database !=null)
				lock(this)
				{
					StopQueryThread();
					
					lock(_folders)
					{
						foreach(HFolder folder in Folders)
						{
							if(folder.FolderState != null)
							{
								folderCache.Purge(folder.FolderState);
								folder.FolderState.Dispose();
								folder.FolderState = null;
							}
						}

						folderCache.Flush();
						_folders.Clear();
					}

					// Pending writes are committed before closing so that uncommitted counts and
					// folders are kept.
					database.Commit();
					database.Close();
					database = null;

					queryStack.Clear();
					toReport.Clear();
				}
		}

		// this keeps the remoting lease from expiring
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public override string ToString()
		{
			return "SyncState: " + Name;
		}

		public override int GetHashCode()
		{
			return Filespec.GetHashCode();
		}

		#region folders
		/// <summary>
		/// Checks for an existing HFolder before taking the lock. A new folder is stored,
		/// registered and pushed on the query stack so its changes get fetched. Returns null if the
		/// database has already been closed.
		/// </summary>
		public HFolder WatchFolder(FPath path)
		{
			HFolder folder = LookupFolder(path);

			if(folder == null)
			{
				WatchedFolder watchedFolder = new WatchedFolder(path);
				folder = new HFolder(watchedFolder);

				lock(this)
				{
					if(database == null)
						return null;

					database.Set(watchedFolder);
					uncommitCount ++;
					watchedFolder.Deleted = false;

					lock(_folders)
						_folders[folder.Key] = folder;

					QueryFolder(folder);
				}
			}

			return folder;
		}

		/// <summary>
		/// Purges the folder's FolderState from the cache before destroying it. It then deletes the
		/// stored WatchedFolder, if one is found, and drops the map entry.
		/// </summary>
		public void DestroyFolder(HFolder folder)
		{
			lock(this)
			{
				FolderState fs = GetFolderState(folder);

				if(fs != null)
				{
					folderCache.Purge(fs);
					fs.Destroy();
				}

				WatchedFolder wf = GetWatchedFolder(folder);
				if(wf != null)
				{
					database.Delete(wf);
					uncommitCount ++;
					wf.Deleted = true;
				}

				lock(_folders)
					_folders.Remove(folder.Key);
			}
		}
		#endregion

		#region files
		public WatchedFile WatchFile(FPath path)
		{
			WatchedFile file = LookupFile(path);

			if(file == null)
			{
				file = new WatchedFile(path);
				Store(file);
			}

			return file;
		}

		/// <summary>
		/// CountFile runs first so that the unsynched counts and the Counted flag are brought up to
		/// date before the FolderState stores the file.
		/// </summary>
		public void Store(WatchedFile file)
		{
			FolderState state;

			lock(this)
			{
				state = CountFile(file);
				state.Store(file);
			}
		}

		/// <summary>
		/// Folders are handled by DestroyFolder. Files are deleted through their Home FolderState,
		/// and if a file was counted, the watch-wide count goes down by one and the file is marked
		/// as not due.
		/// </summary>
		public void Delete(WatchedItem item)
		{
			if(item is WatchedFolder)
			{
				HFolder folder = LookupFolder(item.FPath);
				if(folder != null)
				{
					DestroyFolder(folder);
				}
			}
			else
			{
				WatchedFile file = item as WatchedFile;
				lock(this)
				{
					FolderState state = FolderStateFor(file);
					state.Delete(file);
					if(file.Counted)
					{
						UnsynchCount --;
						file.NextReport = DateTime.MaxValue;
						file.Counted = false;
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Commits and purges once 200 writes are pending or two minutes have passed since the last
		/// purge. The purge runs on the timer even when nothing is pending. Example: 150 writes
		/// three minutes after the last purge means commit 150, add 150 to TotalWritesSinceDefrag,
		/// then purge. Each loaded FolderState then commits its own writes.
		/// </summary>
		public void CommitWrites()
		{
			if(database == null)
				return;

			lock(this)
			{
				if(uncommitCount >= 200 || DateTime.UtcNow > lastPurge.AddMinutes(2))
				{
					Tracer.FormatIf(Tracer.SYNC_DB, "Commiting {0} writes for SyncState {1}", uncommitCount, Name);
					DateTime start = DateTime.UtcNow;
					if(uncommitCount > 0)
					{
						database.Commit();
						TotalWritesSinceDefrag += uncommitCount;
						// Reset after the TotalWritesSinceDefrag update, whose setter also adds
						// one.
						uncommitCount = 0;
					}

					database.Ext().Purge();
					lastPurge = DateTime.UtcNow;

					if(Tracer.SYNC_DB && Tracer.PROFILING)
						Tracer.Format("Commit+purge took {0} for SyncState {1}", DateTime.UtcNow - start, Name); 
				}

				foreach(HFolder folder in Folders)
				{
					FolderState state = folder.FolderState;
					if(state != null)
						state.CommitWrites();
				}
			}
		}

		#region lookup
		/// <summary>
		/// For a file path the parent folder's FolderState is used. Because HFolderFor watches
		/// unknown folders, a lookup can add a new folder.
		/// </summary>
		public WatchedFile LookupFile(FPath path)
		{
			WatchedFile file = null;
			
			FolderState state = FolderStateFor(path);
			if(state != null)
			{
				file = state.LookupFile(path);
			}

			return file;
		}

		/// <summary>
		/// Reads the map without a lock. Returns null for a folder that isn't watched.
		/// </summary>
		public HFolder LookupFolder(FPath path)
		{
			return _folders[path.Key] as HFolder;
		}

		/// <summary>
		/// Files come from the folder's FolderState. Subfolders come from querying stored
		/// WatchedFolder objects whose _parentKey equals path.Key, and their enumerator has no home
		/// FolderState.
		/// </summary>
		public void LookupChildren(FPath path, out SyncStateEnumerator folders, out SyncStateEnumerator files)
		{
			lock(this)
			{
				FolderState state = FolderStateFor(path);

				if(state != null)
					files = state.GetChildren();
				else
					files = SyncStateEnumerator.Empty;

				Query query = database.Query();
				query.Constrain(typeof (WatchedFolder));
				query.Descend("_parentKey").Constrain(path.Key);
				folders = new SyncStateEnumerator(query.Execute(), null);
			}
		}
		#endregion

		/// <summary>
		/// Returns null while a defrag runs, after the database has been closed, or when nothing is
		/// queued.
		/// </summary>
		public WatchedFile GetNextPendingChange()
		{
			WatchedFile item = null;

			if(!Defragging && database != null && toReport.Count > 0)
				item = toReport.Dequeue() as WatchedFile;
			
			return item;
		}

		/// <summary>
		/// Closes and deletes the main file, then reopens it empty. It resets the unsynched count
		/// and asks each folder's FolderState to clear its own data.
		/// </summary>
		public void ClearDatabase()
		{
			Tracer.TraceIf(Tracer.SYNC_DB, "Deleting SyncState data ",Name);
			lock(this) 
			{
				if(database != null)
					database.Close();
				File.Delete(Filespec);

				database = Db4o.OpenFile(Filespec);
				UnsynchCount = 0;

				foreach(HFolder folder in Folders)
				{
					FolderState state = GetFolderState(folder);
					if(state!=null)
						state.ClearDatabase();
				}
			}
		}

		/// <summary>
		/// Defragging is cleared before taking the lock, so a running Defrag loop ends and releases
		/// lock(this). Iterating the Folders snapshot lets DestroyFolder remove entries while the
		/// loop runs. By the time Dispose is called, database is already null, so it only
		/// suppresses finalization.
		/// </summary>
		public void Destroy()
		{
			Tracer.TraceIf(Tracer.SYNC_DB, "Destroying SyncState data ",Name);

			Defragging = false;
			lock(this) 
			{
				StopQueryThread();

				queryStack.Clear();
				toReport.Clear();

				lock(_folders)
				{ 
					foreach(HFolder folder in Folders)
					{
						DestroyFolder(folder);
					}
					
					_folders.Clear();
				}

				if(database != null)
					database.Close();
				database = null;

				Dispose();
				File.Delete(Filespec);
				try
				{
					// Directory.Delete without the recursive flag throws if anything is left in
					// the directory. That exception is reported and not rethrown.
					Directory.Delete(Folder);
				}
				catch(Exception e)
				{
					Engine.SuspiciousException(e);
				}
			}
		}

		/// <summary>
		/// Runs only once TotalWritesSinceDefrag reaches DefragThreshold, which defaults to 100000.
		/// It copies every WatchedItem into Filespec + ".bak", deactivating each original to free
		/// memory, and then replaces the main file with the copy and reopens it.
		/// </summary>
		public void Defrag()
		{
			if(database == null)
				return;

			// defrag only if needed
			if(TotalWritesSinceDefrag < DefragThreshold)
			{
				Tracer.FormatIf(Tracer.SYNC_DB, "Skipping defrag of {0}, Writes={1}/{2}", Name, TotalWritesSinceDefrag, DefragThreshold);
				return;
			}

			Defragging = true;
			// The count is reset before copying, so it also starts again from zero after an
			// aborted or failed run.
			TotalWritesSinceDefrag = 0;
			ObjectContainer newDB = null;

			try
			{
				Tracer.TraceIf(Tracer.SYNC_DB, "Defragmenting syncState database ", Name);

				DateTime startTime = DateTime.Now;

				lock(this)
				{
					string bakname = Filespec + ".bak";
					File.Delete(bakname);

					newDB = Db4o.OpenFile(bakname);

					DateTime querystart = DateTime.Now;
					Query query = database.Query();
					query.Constrain(typeof(WatchedItem));
					ObjectSet oset = query.Execute();
					TimeSpan querytime = DateTime.Now - querystart;

					querystart = DateTime.Now;
					// The loop checks Defragging on each pass so that Destroy can cut the copy
					// short.
					for(int i=0; i < oset.Size() && Defragging; i++)
					{
						object item = oset.Next();
						newDB.Set(item);
						database.Deactivate(item, int.MaxValue);
						
						// Pauses on items 0, 10, 20 and so on, so other threads get time during a
						// long copy.
						if((i%10)==0)
							Thread.Sleep(10 * Engine.GetEngine().SleepUnit);
							

						// Also true at i = 0. After that it commits and purges both containers
						// every 5000 items to limit memory use.
						if((i % 5000) == 0)
						{
							newDB.Commit();
							newDB.Ext().Purge();
							database.Ext().Purge();
							Tracer.FormatIf(Tracer.SYNC_DB && Tracer.PROFILING, "{0} of {1} WatchedItems processed, query took {3}, block took {2}", i, oset.Size(), (DateTime.Now-querystart).ToString(), querytime);
							querystart = DateTime.Now;
						}
					}

					// When aborted, the old database stays open and in use, and the finally block
					// closes the partial copy. Its leftover .bak file is deleted at the start of
					// the next run.
					if(Defragging == false)
					{
						Tracer.FormatIf(Tracer.SYNC_DB, "SyncState {0} database defragment aborted", Name);
						return;
					}

					newDB.Commit();
					newDB.Ext().Purge();
					database.Close();
					newDB.Close();
					newDB = null;
					File.Delete(Filespec);
					File.Move(bakname, Filespec);
					database = Db4o.OpenFile(Filespec);
					// Cached WatchedFolder objects belonged to the closed container. Clearing them
					// makes GetWatchedFolder query the reopened file again.
					foreach(HFolder folder in Folders)
						folder.WatchedFolder = null;
				}
				Tracer.FormatIf(Tracer.SYNC_DB, "SyncState {0} database defragmented in {1}", Name, (DateTime.Now - startTime).ToString());
			}
			catch(Exception ex)
			{
				Engine.GetEngine().UnexpectedException(ex);
			}
			finally
			{
				// newDB is null after a successful swap, so this only closes a copy left open by
				// an abort or an exception.
				if(newDB != null)
					newDB.Close();
				Defragging = false;
			}
		}

		/// <summary>
		/// Lines are built while the locks are held and written to the trace only after the locks
		/// are released. The TraceMax limit, 50 by default, counts across all folders together.
		/// </summary>
		public void TraceItems(bool unsynched)
		{
			if(database == null)
				return;

			StringCollection lines = new StringCollection();

			lock(this)
			{
				lock(_folders)
				{
					foreach(HFolder folder in Folders)
					{
						FolderState state = GetFolderState(folder);
						if(state != null)
						{
							ObjectSet oset = state.GetItems(unsynched);
							while(oset != null && oset.HasNext() && lines.Count < TraceMax)
							{
								WatchedFile file = oset.Next() as WatchedFile;
								// Sets Home on each file just as SyncStateEnumerator does for
								// files it returns.
								file.Home = state;
								lines.Add(string.Format("File Name=\"{0}\"\nNextReport={1}\nConfirmed={2}\nReported={3}\nUnreported={4}\nFullPath=\"{5}\"",
									file.Name, file.NextReport.ToLocalTime(), file.ConfirmedState, file.ReportedState, file.UnreportedState, file.FPath));
							}

							if(lines.Count >= TraceMax)
								break;
						}
					}
				}
			}

			Tracer.FormatIf(lines.Count > 0, "Watch \"{0}\": {1} {2}items:", Name, lines.Count, unsynched ? "unsynched " : "");
			foreach(string line in lines)
				Tracer.Trace(line);
		}

		#region properties
		public string Name
		{
			get { return _name; }
		}

		public string Folder
		{
			get { return _folder; }
		}

		public string Filespec
		{
			get { return _filespec; }
		}

		public bool Defragging
		{
			get { return _defragging; }
			set { _defragging = value; }
		}

		/// <summary>
		/// Returns a copy, so callers can iterate while the map changes, including removing entries
		/// from it.
		/// </summary>
		public HFolder[] Folders
		{
			get
			{
				ArrayList list;
				lock(_folders)
					list = new ArrayList(_folders.Values);

				return (HFolder[])list.ToArray(typeof(HFolder));
			}
		}

		internal static int TraceMax
		{
			get { return Engine.GetEngine().Config.Get("SyncState.TraceMax", 50); }
			set { Engine.GetEngine().Config.Set("SyncState.TraceMax", value); }
		}

		private int DefragThreshold
		{
			get { return Engine.GetEngine().Config.Get("SyncState.DefragThreshold", 100000); }
			set { Engine.GetEngine().Config.Set("SyncState.DefragThreshold", value); }
		}

		/// <summary>
		/// Negative values are clamped to 0, and a write happens only on change. Example: with the
		/// count at 0, setting -1 gives 0, so nothing is stored. Each stored change adds one to
		/// uncommitCount.
		/// </summary>
		public int UnsynchCount
		{
			get { return DBStats.UnsynchCount; }
			set
			{
				int count = Math.Max(value, 0);
				if(count != UnsynchCount)
				{
					DBStats.UnsynchCount = count;
					database.Set(DBStats);
					uncommitCount ++;
				}
			}
		}

		/// <summary>
		/// Each set stores DBStats and adds one to uncommitCount.
		/// </summary>
		private long TotalWritesSinceDefrag
		{
			get { return DBStats.TotalWritesSinceDefrag; }
			set
			{
				DBStats.TotalWritesSinceDefrag = value;
				database.Set(DBStats);
				uncommitCount ++;
			}
		}

		/// <summary>
		/// Loaded once with a db4o query by example. The first stored DBStats is used, or a new one
		/// is stored if none exists.
		/// </summary>
		private DBStats DBStats
		{
			get
			{
				if(_dbStats == null)
				{
					ObjectSet oset = database.Get(new DBStats());
					if(oset.HasNext())
						_dbStats = (DBStats)oset.Next();
					else
					{
						_dbStats = new DBStats();
						database.Set(_dbStats);
					}
				}

				return _dbStats;
			}
		}
		#endregion

		#region non-public methods

		/// <summary>
		/// A file uses its cached Home, which can be null. A folder item is resolved by its path.
		/// </summary>
		private FolderState FolderStateFor(WatchedItem item)
		{
			FolderState state = null;
			
			if(item is WatchedFile)
				state = ((WatchedFile)item).Home;
			else
				state = FolderStateFor(item.FPath);

			return state;
		}

		private FolderState FolderStateFor(FPath path)
		{
			HFolder folder = HFolderFor(path);
			return GetFolderState(folder);
		}

		/// <summary>
		/// File paths resolve to their parent folder. An unknown folder gets watched here, so this
		/// lookup can write to the database. WatchFolder locks this again, which is allowed because
		/// Monitor locks are reentrant.
		/// </summary>
		private HFolder HFolderFor(FPath path)
		{
			if(!path.IsFolder)
				path = path.Parent;
			
			HFolder folder = null;
			lock(this)
			{
				lock(_folders)
				{
					if(_folders.Contains(path.Key))
						folder = _folders[path.Key] as HFolder;
					else
						folder = WatchFolder(path);
				}
			}

			return folder;
		}

		/// <summary>
		/// For each stored WatchedFolder it opens the FolderState only to add up its unsynched
		/// count, then disposes it and deactivates the WatchedFolder. The database is then
		/// committed, closed, garbage-collected and reopened to free the memory used while loading,
		/// before the total is stored. With no folders it returns early and keeps the stored count.
		/// </summary>
		private void LoadFolders()
		{
			try 
			{
				Query query = database.Query();
				query.Constrain(typeof (WatchedFolder));
				ObjectSet oset = query.Execute();
				_folders = new HybridDictionary(oset.Size());

				if(oset.Size() == 0)
					return;

				lock(this)
				{
					lock(_folders)
					{
						Tracer.FormatIf(Tracer.SYNC_CHANGE, "Loading {0} folders for \"{1}\"", oset.Size(), Name);
						int unsynchCount = 0;
						while(oset.HasNext())
						{
							WatchedFolder wf = (WatchedFolder) oset.Next();
							HFolder folder = new HFolder(wf);
							FolderState fs = FolderState.GetFolderState(wf.FPath, Folder);
							unsynchCount += fs.UnsynchCount;
							fs.Dispose();
							fs = null;

							folder.WatchedFolder = null;
							database.Deactivate(wf, int.MaxValue);
							wf = null;

							_folders[folder.Key] = folder;
						}
						Tracer.FormatIf(Tracer.SYNC_CHANGE, "Loading complete for \"{0}\"", Name);

						oset = null;

						database.Commit();
						database.Ext().Purge();
						database.Close();
						database = null;
						GC.Collect();
						GC.WaitForPendingFinalizers();
						database = Db4o.OpenFile(Filespec);
						Tracer.FormatIf(Tracer.SYNC_CHANGE, "Cleanup complete for \"{0}\"", Name);
						UnsynchCount = unsynchCount;
					}
				}
			} 
			catch(Exception e)
			{
				Engine.GetEngine().UnexpectedException(e);
			}
		}

		/// <summary>
		/// Uses the HFolder's cached WatchedFolder, or queries for one by _key and caches the
		/// result. Returns null when none is stored.
		/// </summary>
		private WatchedFolder GetWatchedFolder(HFolder folder)
		{
			WatchedFolder watchedFolder;
			lock(this)
			{
				watchedFolder = folder.WatchedFolder;
				if(watchedFolder == null)
				{
					Query query = database.Query();
					query.Constrain(typeof (WatchedFolder));
					query.Descend("_key").Constrain(folder.Key);
					ObjectSet oset = query.Execute();
					if (oset.Size() == 0)
						return null;								// should never happen

					watchedFolder = oset.Next() as WatchedFolder;
					folder.WatchedFolder = watchedFolder;
				}
			}

			return watchedFolder;
		}

		/// <summary>
		/// Looks first at the HFolder's own reference, then in the cache, and only then opens the
		/// FolderState from the watch directory. Put runs on every call, including hits.
		/// </summary>
		private FolderState GetFolderState(HFolder folder)
		{
			lock(this)
			{
				lock(folderCache)
				{
					FolderState state = folder.FolderState;

					if(state == null)
					{
						WatchedFolder watchedFolder = GetWatchedFolder(folder);
						if(watchedFolder == null)
							return null;

						state = folderCache.Get(watchedFolder.FPath);
						if(state == null)
							state = FolderState.GetFolderState(watchedFolder.FPath, Folder);

						folder.FolderState = state;
					}
					folderCache.Put(state);
					return state;
				}
			}
		}

		/// <summary>
		/// Keeps the watch-wide and folder counts in step with file.Counted. A counted file whose
		/// NextReport is now MaxValue is uncounted. An uncounted file due within 30 seconds is
		/// counted, and its folder is queued for querying. Example: due now+10s gives counted; due
		/// now+60s stays uncounted.
		/// </summary>
		private FolderState CountFile(WatchedFile file)
		{
			HFolder folder = HFolderFor(file.FPath);
			FolderState state = GetFolderState(folder);

			// uncounted
			if(file.Counted && file.NextReport == DateTime.MaxValue)
			{
				UnsynchCount --;				// local count
				state.UnsynchCount --;			// folderstate count
				file.Counted = false;
			}
			// new unsynched file
			else if(!file.Counted)
			{
				if(file.NextReport < DateTime.UtcNow.AddSeconds(30))
				{
					UnsynchCount ++;				// local count
					state.UnsynchCount ++;			// folderstate count
					file.Counted = true;

					// work this folder
					QueryFolder(folder);
				}
			}

			return state;
		}

		/// <summary>
		/// Lowers both counts only for a file that is currently counted.
		/// </summary>
		private void UncountFile(WatchedFile file)
		{
			if(file.Counted)
			{
				HFolder folder = HFolderFor(file.FPath);
				FolderState state = GetFolderState(folder);

				UnsynchCount --;		// local count
				state.UnsynchCount --;	// folderstate count

				file.Counted = false;
			}
		}

		/// <summary>
		/// A folder already waiting on the stack is not pushed again.
		/// </summary>
		private void QueryFolder(HFolder folder)
		{
			lock(this)
			{
				if(folder.Querying == false)
				{
					folder.Querying = true;
					queryStack.Push(folder);
				}
			}
		}

		/// <summary>
		/// The stack is LIFO, so the most recently queued folder is handed out first. Clearing
		/// Querying lets the folder be queued again.
		/// </summary>
		private HFolder NextQueryFolder()
		{
			HFolder retVal; 
			lock(this)
			{
				HFolder folder = null;
				if(queryStack.Count > 0)
				{
					folder = queryStack.Pop() as HFolder;
					if(folder != null)
						folder.Querying = false;
				}

				retVal = folder;
			}

			return retVal;
		}

		/// <summary>
		/// Waits 3 seconds, then loops: it pauses during a defrag and while the queue is full,
		/// picks a folder, notes folders that need a rescan, and fetches changes. It stays on one
		/// folder while each fetch returns all that was asked for.
		/// </summary>
		private void QueryThread()
		{
			Thread.CurrentThread.Name = Name + ".QueryThread";
			Thread.CurrentThread.Priority = ThreadPriority.Normal;
			Thread.CurrentThread.IsBackground = true;

			FolderState folderState = null;
			
			Thread.Sleep(3000);
			while(runQueryThread)
			{
			  try
			  {
				// pause for defrag
				while(Defragging)
					Thread.Sleep(1000);
				
				// don't queue too much ahead of the handlers
				if(toReport.Count >= RequeryThreshold)
				{
					Thread.Sleep(250);
				}
				else
				{
					if(folderState == null)
					{
						lock(this)
						{
							// refill stack if it's empty
							if(queryStack.Count == 0)
							{
								lock(_folders)
								{
									// An empty stack is refilled with every watched folder, so the
									// thread keeps cycling through them all.
									queryStack = new Stack(_folders.Count);
									foreach(HFolder folder in _folders.Values)
									{
										QueryFolder(folder);
									}
								}
							}

							HFolder nextFolder = NextQueryFolder();
							if(nextFolder != null)
							{
								folderState = GetFolderState(nextFolder);
							}
						}
					}

					// is it corrupt? rescan
					if(folderState != null && folderState.NeedsRescan)
					{
						lock(this)
						{
							Tracer.TraceIf(Tracer.SYNC_WATCH, "DB Error: rescanning ", folderState.Path);
							BadFolders.Add(folderState.Path);
							folderState.NeedsRescan = false;
						}
					}

					// query changes
					int count = RequeryMax-toReport.Count;
					WatchedFile[] items = null;
					if(folderState != null && count > 0)
					{
						try
						{
							queryMutex.WaitOne();
							items = folderState.GetChanges(count);
							if (items.Length > 0)
							{
								count -= items.Length;
								foreach(WatchedFile fc in items)
								{
									// Files already queued are skipped, and so are files where
									// both change states are None.
									if(!toReport.Contains(fc))
									{
										if(fc.UnreportedState != FileChangeType.None || fc.ReportedState != FileChangeType.None)
										toReport.Enqueue(fc);
									}
								}
							}

							// if this folder has no more changes, move on to the next one
							if(count > 0)
							{
								folderState = null;
								Thread.Sleep(RequeryMax);
							}
						}
						finally
						{
							queryMutex.ReleaseMutex();
						}
					}
					else
					{
						Thread.Sleep(200);
					}
				}
			  }
			  catch(ThreadAbortException tae)
			  {
				// The abort from StopQueryThread lands here. The runtime raises it again at the
				// end of this catch, so the loop ends.
				Engine.BenignException(tae);
			  }
			  catch(Exception ex)
			  {
				Engine.GetEngine().UnexpectedException(ex);
			  }
			}
		}

		/// <summary>
		/// Asks the loop to stop and waits 500 ms before aborting the thread.
		/// </summary>
		private void StopQueryThread()
		{
			try
			{
				if(changeQueryThread.IsAlive)
				{
					runQueryThread = false;
					if(!changeQueryThread.Join(500))
						changeQueryThread.Abort();
				}
			}
			catch(Exception e)
			{
				Engine.GetEngine().UnexpectedException(e);
			}
		}
		#endregion
	}
	public class FPathBox
	{
		internal FPath fPath;

		public FPathBox(FPath path)
		{
			fPath = path;
		}

		/// <summary>
		/// A null box converts to a null path.
		/// </summary>
		public static implicit operator FPath(FPathBox box)
		{
			if(box != null)
				return box.fPath;

			return null;
		}
	}

	/// <summary>
	/// Stores an FPathBox as a string: "*D" or "*F" followed by the full path. Example: a folder
	/// "/a/b" is stored as "*D/a/b" and read back as FPath.For("/a/b") with IsFolder true. A stored
	/// string without a leading '*' is used whole as the path, and IsFolder is left unset.
	/// </summary>
	[CLSCompliant(false)]
	public class FPathBoxTranslator : ObjectTranslator
	{
		#region ObjectTranslator
		public Class StoredClass()
		{
			return new Class(typeof(string));
		}

		public object OnStore(ObjectContainer objectcontainer, object obj)
		{
			FPathBox fpb = (FPathBox)obj;
			return string.Format("{0}{1}", fpb.fPath.IsFolder ? "*D" : "*F", fpb.fPath.FullPath);
		}

		public void OnActivate(ObjectContainer objectcontainer, object obj, object storedobj)
		{
			try
			{
				if(storedobj == null)
					return;

				FPathBox fpb = obj as FPathBox;
				string stored = (string)storedobj;
				if(stored[0] == '*')
				{
					fpb.fPath = FPath.For(stored.Substring(2));
					fpb.fPath.IsFolder = (stored[1] == 'D');
				}
				else
				{
					fpb.fPath = FPath.For(stored);
				}
			}
			catch(Exception e)
			{
				Engine.GetEngine().UnexpectedException(e);
			}
		}
		#endregion
	}

	/// <summary>
	/// Acts as its own enumerator, since GetEnumerator returns this, so a second foreach goes on
	/// from where the first stopped unless Reset is called. _current holding this marks the state
	/// before the first MoveNext. Past the end, Current returns null instead of throwing.
	/// </summary>
	public class SyncStateEnumerator : IEnumerator, IEnumerable
	{
		ObjectSet objectSet;
		object _current;
		FolderState home;

		internal SyncStateEnumerator(ObjectSet objectSet, FolderState home) 
		{
			this.objectSet = objectSet;
			_current = this;
			this.home = home;
		}

		public int Count
		{ 
			get
			{
				if(objectSet == null)
					return 0;

				return objectSet.Size();
			}
		}

		/// <summary>
		/// Returns a new instance on each call. Its Count is 0 and MoveNext returns false.
		/// </summary>
		public static SyncStateEnumerator Empty
		{
			get
			{
				return new SyncStateEnumerator(null, null);
			}
		}

		#region IEnumerator
		public void Reset() 
		{
			if(objectSet != null)
				objectSet.Reset();
			_current = this;
		}
    
		public object Current 
		{
			get 
			{
				if(object.ReferenceEquals(_current, this))
					throw new InvalidOperationException("Must call MoveNext() before referencing Current()");

				return _current;
			}
		}
    
		public bool MoveNext()
		{
			if(objectSet != null && objectSet.HasNext())
			{
				_current = objectSet.Next();
				// Files get the FolderState they came from as Home, which FolderStateFor relies on
				// later.
				if(_current is WatchedFile)
					 ((WatchedFile)_current).Home = home;
                
				return true;
			}
			else
			{
				_current = null;
				return false;
			}
		}
		#endregion

		#region IEnumerable interface

		public System.Collections.IEnumerator GetEnumerator() 
		{
			return this;
		}
		#endregion
	}
}
