using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Diagnostics;

using Renbelix;
using Renbelix.Util;

using com.db4o;
using com.db4o.query;
using Renbelix.Core.Eventing;

namespace Renbelix.Core.Sync
{
	/// <summary>
	/// Per-folder wrapper around a db4o file of WatchedFiles, plus a sidecar Config file of stats.
	/// One instance per path key is shared process-wide.
	/// </summary>
	public class FolderState : MarshalByRefObject, IDisposable
	{	
		/// <summary>
		/// Keys are path keys and values are WeakReferences, so unused states can still be
		/// collected.
		/// </summary>
		static Hashtable _knownStates = new Hashtable();
		public static FolderState GetFolderState(FPath path, string folder)
		{
			FolderState fs = null;
			lock (_knownStates)
			{ 
				// Calling GetHashCode on a FolderState instantiates 
				//  the database, so we use the path instead... 
				//  be sure the keys are built the same though!
				WeakReference r = _knownStates[path.Key] as WeakReference;
				if (r != null && r.IsAlive)
				{ // got one still being used 
					// Target can become null after the IsAlive check if a collection runs in
					// between. A caller can then get null.
					fs = r.Target as FolderState;
				}
				else
				{ // create new one or reuse that array[slot]
					// The constructor only loads stats. The database file is opened lazily on
					// first use.
					fs = new FolderState(path, folder);
					if (r != null)
					{ // reuse weak ref if it's not alive anymore
						r.Target = fs;
					}
					else
					{ // create new weak ref
						r = new WeakReference(fs);
						_knownStates[path.Key] = r;
					}
				}
			}
			
			return fs;
		}
		
		/// <summary>
		/// Whether the database is being defragmented. We can't do much of anything until it's done.
		/// </summary>
		public bool Defragging 
		{
			get
			{
				return _defragging;
			}
			
			set
			{
				_defragging = value;
			}
		}
		private bool _defragging = false;
		
		/// <summary> 
		/// Whether we need to check this folder is out of sync with the database.
		/// </summary>
		public bool NeedsRescan
		{
			get
			{
				return _needsRescan;
			}
			
			set
			{
				_needsRescan = value;
			}
		}
		private bool _needsRescan = false;
		
		private string _filespec;
		private int uncommitCount = 0;
		private ObjectContainer _database = null;
		
		private Config config;
		
		public string Filespec
		{
			get { return _filespec; }
		}
		
		/// <summary>
		/// The folder name, not the full path... just the last component of the path.
		/// </summary>
		public string Name
		{
			get
			{
				return Path.Name;
			}
		}
		
		/// <summary>
		/// The hash of the folder's full path, which we use for many purposes... an id, filename, etc.
		/// </summary>
		public string ID
		{
			get
			{
				return Path.Key.ToString();
			}
		}
		
		/// <summary>
		/// The full path of the local folder (Absolute path or UNC only, no mapped drives)
		/// </summary>
		public FPath Path
		{
			get { return _path; }
		}
		private FPath _path;
		
		/// <summary>
		/// Whether we were just deleted - in that case we are no longer backed by a database
		///  and should not be stored in cache.
		/// </summary>
		internal bool Deleted
		{
			// True both before first use and after close or corruption, since _database is opened
			// lazily.
			get { return _database == null; }
		}

		#region Tracing
		internal static int TraceMax
		{
			get { return Engine.GetEngine().Config.Get("FolderState.TraceMax", 50); }
			set { Engine.GetEngine().Config.Set("FolderState.TraceMax", value); }
		}
		#endregion

		#region Stats
		private int DefragThreshold
		{
			get
			{
				return Engine.GetEngine().Config.Get(
					"FolderState.DefragThreshold",
					100000);
			}
			
			set
			{
				Engine.GetEngine().Config.Set("FolderState.DefragThreshold", value);
			}
		}
		
		/// <summary>
		/// number of unsynched items
		/// </summary>
		public int UnsynchCount
		{
			get
			{
				return DBStats.UnsynchCount;
			}
		
			set
			{
				if (this.DBStats.UnsynchCount != value)
				{
					this.DBStats.UnsynchCount = value;
					// Any change in the unsynced count means there is work again, so idle is
					// cleared.
					this.Idle = false;
				}
			}
		}
		
		/// <summary>
		/// whether this folder is done scanning and has no pending updates
		/// </summary>
		public bool Idle
		{
			get
			{
                return DBStats.Idle;
			}
		
			set
			{
				if (this.DBStats.Idle != value)
				{
					this.DBStats.Idle = value;
					if (Idle)
					{
						// Entering idle zeroes the stored count directly, so the count setter
						// does not clear Idle again.
						this.DBStats.UnsynchCount = 0;
					}
				}
			}
		}
		/// <summary>
		/// Count of database updates since last defragmentation.
		/// </summary>
		long TotalWritesSinceDefrag
		{
			get
			{
				return this.DBStats.TotalWritesSinceDefrag;
			}
			
			set
			{
				this.DBStats.TotalWritesSinceDefrag = value;
			}
		}

		DBStats DBStats
		{
			get { return _dbStats; }
		}
		private DBStats _dbStats;
		#endregion
		
		/// <summary>
		/// maintains access to the object database for this object
		/// </summary>
		private com.db4o.ObjectContainer Database 
		{ 
			get
			{
				// Opening is serialized so two threads never open the same file twice.
				lock(this)
				{
					if (_database == null)
					{
						_database = com.db4o.Db4o.OpenFile(Filespec);
						// Dispose suppresses finalization, so reopening after a close must
						// register the finalizer again, or the file would not be closed at
						// collection.
						GC.ReRegisterForFinalize(this);
					}
					
					// Sanity checking on the newly created database handle - if we didn't open it live,
					// we assume the file had some kind of error, delete it and try using a clean one.
					if (_database == null)
					{
						// This deletes the file and resets the stats, then the open is retried
						// once on an empty file.
						DatabaseCorrupted(new NullReferenceException("Got null from Db4o.openFile"));
						_database = com.db4o.Db4o.OpenFile(Filespec);
					}
				}
				
				return _database;
			}
		}
									   
		private FolderState(FPath path, string folder)
		{
			_path = path;
			// ID is the path key, so the database file is "<key>.FolderState" and the stats file
			// is "<key>.Stats" in the given folder.
			_filespec = System.IO.Path.Combine(folder, ID + ".FolderState");
			config = new Config(System.IO.Path.Combine(folder, ID + ".Stats"));
			
			LoadStats();
		}
		
		~FolderState()
		{
			Dispose();
		}
		
		public void Dispose()
		{
			Tracer.TraceIf(Tracer.SYNC_DB && Tracer.DETAILED, "Disposing FolderState ", Path.Name);
			GC.SuppressFinalize(this);
			// Commits pending writes before closing. Both the finalizer and Destroy reach this
			// path.
			CloseDB(true);
		}
				
		public override object InitializeLifetimeService()
		{
			return null; // singleton, infinite client-registered lifetime
		}

		public override string ToString()
		{
			return "FolderState: "+Path.Name;
		}
		
		// FolderState's are unique based on the hash of their paths, so
		//  it's ok to use the path's unique key as the folder state's hashcode
		//  AND to the full path
		public override int GetHashCode()
		{
			// Uses Filespec, not Database, because touching Database would open the file.
			return this.Filespec.GetHashCode();
		}
		
		public override bool Equals (object obj)
		{
			FolderState fst = obj as FolderState;
			return fst != null && Path != null && Path.Equals(fst.Path);
		}

		public void Store(WatchedFile file)
		{
			lock (this)
			{
				// A file that isn't new but isn't live in this container is a separate copy.
				// Storing it as is would add a duplicate record, so the stored match by path is
				// removed first.
				if (!file.isNew && !Database.Ext().IsActive(file))
				{
					// Delete the old item from the database; since it may be a
					// different instance, Delete() would then leak it. To fix
					// this, we retrieve the matching object from the database and
					// delete it instead. Then we can store the new item.
					// This is also what the defragger ought to be doing.
					WatchedFile old = LookupFile(file.FPath);
					if (old != null)
					{
						Database.Delete(old);
					}
				}
					
				file.Home = this;
				Database.Set(file);
				file.isNew = false;
				// Counts toward the commit threshold in CommitWrites.
				uncommitCount++;
				Idle = false;
				file.Deleted = false;
			}	
		}
		
		public void Delete(WatchedFile file)
		{
			lock(this)
			{
				if (!Database.Ext().IsActive(file))
				{
					WatchedFile old = LookupFile(file.FPath);
					if (old != null)
					{
						Database.Delete(old);
					}
				}
				else
				{
					Database.Delete(file);
				}

				uncommitCount++;
				Idle = false;
				file.Deleted = true;

				// Only files counted as unsynced lower the count. Deleting an uncounted file
				// leaves it unchanged.
				if (file.Counted)
				{
					UnsynchCount--;
				}
			}
		}
		
		public void CommitWrites()
		{
			if (_database == null)
			{
				return;
			}
			
			lock(this)
			{
				// Commits after every write while nothing is unsynced, and otherwise batches 200
				// writes per commit. For example, with UnsynchCount 5 and 150 writes pending,
				// nothing is committed yet.
				if (uncommitCount >= ((UnsynchCount==0) ? 1 : 200))
				{
					DoCommit();
				}
				// low activity is defined as three minutes passing since last operation,
				//  which I don't know is needed with db4o 2.18
				else if (DateTime.UtcNow > lastPurge.AddMinutes(3))
				{
					// Below the threshold, caches are still purged at most once every 3 minutes.
					_database.Ext().Purge();
					lastPurge = DateTime.UtcNow;
				}
			}
		}
		
		public WatchedFile LookupFile(FPath path)
		{ 
			lock(this)
			{ 
				WatchedFile result = null;
				Query q = Database.Query();
			
				// Keys can collide, so all matches on the key are scanned and the first one with
				// an equal path wins.
				q.Descend("_key").Constrain(path.Key);
				try
				{
					ObjectSet set = q.Execute();
					while (set.HasNext())
					{
						result = set.Next() as WatchedFile;
						if (result != null && result.FPath == path)
						{ // match equal instances of the path, not just the same key (which is possible)
							break;
						}
						result = null;
					}
					
					// If no path matched, result is null.
					if (result != null)
					{
						result.Home = this;
					}
				}
				catch (Exception ex)
				{ // id not corruption since these are loaded with no fuss at all
					// A query failure is treated as corruption: the database is wiped and null is
					// returned.
					DatabaseCorrupted(ex);
					return null;
				}
				return result;
			}
		}
		
		/// <summary>
		/// Returns a list of all local files known to the database under this folder
		/// </summary>
		public SyncStateEnumerator GetChildren()
		{
			try
			{ 
				lock(this)
				{
					Query q = Database.Query();
					q.Constrain(typeof(WatchedFile));
				
					return new SyncStateEnumerator(q.Execute(), this);
				}
			}
			catch (Exception ex)
			{ 
				DatabaseCorrupted(ex);
				return null;
			}
		}
		
		/// <summary>
		/// Return an array of changed WatchedFiles that are due for a send.
		/// If we're defragging or idle, always return 0 of them.
		/// </summary>
		/// <param name="needed"></param>
		/// <returns></returns>
		public WatchedFile[] GetChanges(int needed)
		{
			// Hands out nothing during a defrag or while idle.
			if (Defragging || Idle)
			{
				return new WatchedFile[0];
			}
			
			// The ObjectSet is kept between calls and re-queried only when it holds fewer than
			// needed. Items changed meanwhile are not seen until the next re-query.
			if (pendingChanges == null || pendingChangeCount < needed)
			{
				try
				{
					lock(this)
					{
						Query q = Database.Query();
						q.Constrain(typeof(WatchedFile));
						// Due means a _nextReport earlier than now.
						q.Descend("_nextReport").Constrain(DateTime.UtcNow).Smaller();
						pendingChanges = q.Execute();
					}
				}
				catch (Exception ex)
				{ // mukster is hinkie, move on!
					DatabaseCorrupted(ex);
					return new WatchedFile[0];
				}
				// Count is read outside the lock.
				pendingChangeCount = pendingChanges.Count; // gets connection error sometimes
				if (Tracer.SYNC_DB && (Tracer.PERIODIC || pendingChangeCount > 0))
				{
					Tracer.Format(
						"Now {0} pending changes for FolderState {1}",
						pendingChangeCount,
						Name
						);
				}
			}
			
			ArrayList changes = new ArrayList(needed);
			if (pendingChanges.HasNext())
			{
				// The loop stops if the database is closed mid-iteration, because the set belongs
				// to that connection.
				while (_database != null && pendingChanges.HasNext() && changes.Count < needed)
				{
					try
					{
						WatchedFile item = pendingChanges.Next() as WatchedFile;
						item.Home = this;
						pendingChangeCount--;
						if (item.FPath == null)
						{
							// A record with no path is dropped rather than handed out.
							Delete(item);
						}
						else 
						{
							changes.Add(item);
						}
					}
					catch (j4o.lang.RuntimeException re)
					{// has to be a java exception complaining a null is going into the file id to object map
						Engine.BenignException(re);
						// The cached set is dropped, so the next call runs a fresh query.
						pendingChangeCount = 0;
						pendingChanges = null;
						break;
					}
				}
			}
			else
			{
				pendingChangeCount = 0;
				pendingChanges = null;
				// Once with no pending items, set us to idle if we don't have any for the long future
				if (lastIdleCheck.AddMinutes(2) < DateTime.UtcNow)
				{
					try
					{
						lock(this)
						{
							Query idleCheck = Database.Query();
							idleCheck.Constrain(typeof(WatchedFile));
							// Only records whose _nextReport is DateTime.MaxValue are excluded.
							// Idle means no file is ever scheduled again.
							idleCheck.Descend("_nextReport").Constrain(DateTime.MaxValue).Smaller();
							ObjectSet idles = idleCheck.Execute();
							Idle = idles.Size() == 0;
							Tracer.FormatIf(Tracer.SYNC_SCAN && Idle, "FolderState[{0}] is now Idle", Name);
						}
					}
					catch (Exception ex)
					{ // if there's corruption, deal with it
						DatabaseCorrupted(ex);
					}
					lastIdleCheck = DateTime.UtcNow;
				}
			}
			return (WatchedFile[])changes.ToArray(typeof(WatchedFile));
		}
		
		private void CloseDB(bool commit)
		{
			lock (this)
			{ 
				if (_database != null)
				{
					if (commit)
					{
						DoCommit();
					}
					_database.Close(); 
					_database = null;
				}
			}
		}
		
		/// <summary>
		/// Close, kill, and restart the database because of corruption.
		/// </summary>
		private void DatabaseCorrupted(Exception ex)
		{
			// Recovery discards all stored state. The folder is flagged for a rescan so it can be
			// rebuilt from disk.
			Engine.GetEngine().UnexpectedException(ex);
			lock (this)
			{
				// Each step is tried on its own, so a failure in one doesn't stop the rest of the
				// reset.
				try { CloseDB(false); }           catch (Exception x) { Engine.SuspiciousException(x); }
				
				try { System.IO.File.Delete(Filespec); }  catch (Exception x) { Engine.SuspiciousException(x); }
				try { System.IO.File.Delete(config.Filename); } 
				catch (Exception x) { Engine.SuspiciousException(x); }

				pendingChanges = null;
				UnsynchCount = 0;
				// Config is rebuilt on the same filename after the file is deleted, so LoadStats
				// reads defaults: 0, 0, false.
				config = new Config(config.Filename);
				LoadStats();
				
				_database = null;
				NeedsRescan = true;
			}
		}
		
		#region Configuration support
		private void LoadStats()
		{
			lock (this)
			{
				_dbStats = new DBStats();
				_dbStats.UnsynchCount = config.Get("UnsyncCount", 0);
				_dbStats.TotalWritesSinceDefrag = config.Get("TotalWritesSinceDefrag", 0);
				_dbStats.Idle = config.Get("Idle", false);
			}
		}
		
		private void SaveStats()
		{
			lock (this)
			{
				config.Set("UnsyncCount", UnsynchCount);
				config.Set("TotalWritesSinceDefrag", TotalWritesSinceDefrag);
				config.Set("Idle", Idle);
			}
		}
		#endregion
		
		#region Database optimization
		DateTime lastIdleCheck = DateTime.MinValue;
		
		/// <summary>
		/// maintains a list of pending changes; an alternative to cached results since
		///  queries can't be cached because they're tied to the connection lifecycle.
		///  This NEEDS TO BE a normal list that can trim itself. I am OK (a little OK) with the idea
		///  that we ignore changes that might be made to the disk while waiting for backlog to clear.
		///  But the periodic still repeats.
		/// </summary>
		ObjectSet pendingChanges = null;
		
		/// <summary>
		/// Count of how many pending changes there are in the database.
		/// </summary>
		int pendingChangeCount = 0;
		
		DateTime lastPurge = DateTime.UtcNow;
		
		/// <summary>
		/// Commit all pending writes to disk immediately.
		/// </summary>
		void DoCommit()
		{
			DateTime start = DateTime.UtcNow;
			lock(this)
			{
				// The write count is folded in before commit, so the defrag threshold sees every
				// committed write.
				TotalWritesSinceDefrag += uncommitCount;
				Database.Commit();
				Database.Ext().Purge();
				uncommitCount = 0;
				lastPurge = DateTime.UtcNow;
				// Stats are saved only on commit, so a crash loses stat changes made since the
				// last commit.
				SaveStats();
				Tracer.FormatIf(Tracer.SYNC_DB&Tracer.PROFILING, "Commit+purge took {0} for FolderState {1}", (DateTime.UtcNow-start).ToString(), Name);
			}
		}
		
		/// <summary>
		/// Defragment the database by copying every item into a fresh file.
		/// </summary>
		public void Defrag()
		{
			if (_database == null)
			{
				return;
			}
			
			// skip if not enough writes since last defrag
			if (TotalWritesSinceDefrag < DefragThreshold)
			{
				Tracer.FormatIf(Tracer.SYNC_DB, "Skipping defrag of {0}, Writes={1}/{2}", Name, TotalWritesSinceDefrag, DefragThreshold);
				return;
			}
			
			// GetChanges returns nothing while this is set. Destroy clears it to abort the copy
			// loop.
			Defragging = true; // this stops us from handing out changes while copying
			TotalWritesSinceDefrag = 0; // restart write accumulation while we defrag
			ObjectContainer newcon = null;
			try
			{
				Tracer.TraceIf(Tracer.SYNC_DB, "Defragmenting FolderState database ", Name);
				DateTime start = DateTime.Now;
				lock(this)
				{ 
					string bakfile = Filespec + ".bak";
					// Deleting first ensures the copy starts from an empty file rather than
					// merging into an old one.
					File.Delete(bakfile);
					newcon = Db4o.OpenFile(bakfile);
					
					DateTime blockStart = DateTime.Now;
					Query items = Database.Query();
					items.Constrain(typeof(WatchedItem));
					ObjectSet all = items.Execute();
					TimeSpan queryTime = DateTime.Now - blockStart;
					blockStart = DateTime.Now;

					// copy all items into the new database; the defrag flag may change at any moment
					for (int i = 0; i < all.Size() && Defragging; i++)
					{
						object item = all.Next();
						newcon.Set(item);
						// Deactivating the source copy frees memory during large copies.
						Database.Deactivate(item, int.MaxValue);
						if (i % 10 == 0)
						{ // give the disk a break now and then
							Thread.Sleep(10 * Engine.GetEngine().SleepUnit);
						}
						
						// When i is 0, this also commits right after the first item.
						if (i % 5000 == 0)
						{ // commit that page and clear the caches
							newcon.Commit();
							newcon.Ext().Purge();
							Database.Ext().Purge();
							
							Tracer.FormatIf(Tracer.SYNC_DB && Tracer.PROFILING, "{0} of {1} WatchedItems processed, query took {3}, block took {2}", i, all.Size(), (DateTime.Now - blockStart).ToString(), queryTime);
							blockStart = DateTime.Now;
						}
					}

					// defrag was aborted, so we just abandon this attempt
					if (!Defragging)
					{
						Tracer.FormatIf(Tracer.SYNC_DB, "FolderState {0} database defragment aborted", Name);
						// The half-written .bak file is left as is. It is deleted at the start of
						// the next defrag.
						return;
					}

					newcon.Commit();
					newcon.Ext().Purge();
					// The old database must be closed before its file can be replaced. It is
					// closed without a commit, so writes made since the last commit are not kept.
					// The next access reopens the new file.
					CloseDB(false);
					newcon.Close();
					newcon = null;
					File.Delete(Filespec);
					File.Move(bakfile, Filespec);
				}
				Tracer.FormatIf(Tracer.SYNC_DB, "FolderState {0} database defragmented in {1}", Name, (DateTime.Now - start).ToString());
			}
			catch (Exception ex)
			{
				Engine.GetEngine().UnexpectedException(ex);
			}
			finally
			{
				if (newcon != null)
				{
					try { newcon.Close(); } catch (Exception x) { Engine.SuspiciousException(x); }
				}
				Defragging = false;
			}
		}
		
		/// <summary>
		/// Test method getting every single watched item in the file. Behave accordingly.
		/// </summary>
		/// <param name="unsynched"></param>
		/// <returns></returns>
		[CLSCompliant(false)]
		public ObjectSet GetItems(bool unsynched) 
		{
			// Returns null when asked for unsynced items while idle, because idle implies there
			// are none.
			if (!unsynched || !Idle)
			{
				Query allFilesQuery = Database.Query();
				allFilesQuery.Constrain(typeof(WatchedFile));
				if (unsynched)
				{
					allFilesQuery.Descend("_counted").Constrain(true);
				}
				
				return allFilesQuery.Execute();
			}
			return null;
		}
		#endregion
		
		/// <summary>
		/// Close down the database and delete the file that backs it.
		/// </summary>
		public void ClearDatabase()
		{
			Tracer.TraceIf(Tracer.SYNC_DB, "Deleting FolderState data ", Name);
			
			lock(this)
			{
				// The stats file is kept, so the idle flag and write count survive the clear.
				CloseDB(false);
				File.Delete(Filespec);
				pendingChanges = null;
				UnsynchCount = 0;
			}
		}
		
		/// <summary>
		/// Close down the database and delete the file that backs it, disposing of this entire folder state
		/// </summary>
		public void Destroy()
		{
			Tracer.TraceIf(Tracer.SYNC_DB, "Destroying FolderState data ", Name);
			Defragging = false; // if there's a pending defragment it should notice and abort
			lock(this)
			{
				CloseDB(false);
				// Dispose closes again without effect, since CloseDB already nulled the handle. It
				// also suppresses the finalizer.
				Dispose();
				File.Delete(Filespec);
				File.Delete(config.Filename);
			}
		}
	}
	
	/// <summary>
	/// Fixed-capacity LRU cache of open FolderStates. The front of the list is the oldest entry and
	/// is evicted first.
	/// </summary>
	internal class FolderStateCache
	{
		private Hashtable map;
		private ArrayList vector;

		private long _misses;
		private long Misses
		{
			get { return _misses; }
			set { _misses = value; }
		}
		
		private long _attempts;
		private long Attempts
		{
			get { return _attempts; }
			set
			{
				_attempts = value;
				if (Tracer.SYNC_DB && Tracer.PROFILING)
				{
					if (value % 50 == 0)
					{
						long hits = value - Misses;
						Tracer.Format("{4} Cache[{0}%] hits: {1} misses: {2} count:{3}", 100 * hits / value, hits, Misses, vector.Count, name);
					}
				}
				
				// prevent wraparound long ago
				if (value > int.MaxValue)
				{
					// Counters are reset past int.MaxValue, so the hit percentage is computed over
					// recent attempts only.
					_misses = _attempts = 0;
				}
			}
		}

		private readonly int _capacity;
		public int Capacity
		{
			get { return _capacity; }
		}
		
		private string name;
		
		public FolderStateCache(int size, string name)
		{
			_capacity = size;
			map = new Hashtable(Capacity);
			vector = new ArrayList(Capacity);
			this.name = name;
		}
		
		public void Put(FolderState item)
		{
			if (item == null)
			{
				return;
			}
			
			lock (this)
			{
				if (map.ContainsKey(item.Path.Key)) // just touch it if it's there
				{
					Touch(item);
				}
				else
				{ // new item must be cached
					// Evicted states are disposed, which commits and closes their database.
					// Callers still holding one will reopen it lazily.
					while (vector.Count >= Capacity)
					{ // likely to be true unless this cache is growing
						FolderState bye = (FolderState)vector[0];
						map.Remove(bye.Path.Key);
						vector.RemoveAt(0);
						bye.Dispose();
					}
					map[item.Path.Key] = item;
					vector.Add(item);
				}
			}
		}
		
		public FolderState Get(FPath path)
		{
			lock (this)
			{ 
				try
				{
					FolderState result = map[path.Key] as FolderState;
					// A state whose database is closed is dropped from the cache and reported as a
					// miss.
					if (result != null && result.Deleted)
					{
						Purge(result);
						result = null;
					}
					
					Tracer.FormatIf(Tracer.SYNC_DB && Tracer.DETAILED, "{2} Cache {0}: {1}", result == null ? "MISS" : "HIT", path.Name, name);
					if (result == null)
					{
						Misses++;
					}
					else
					{
						Touch(result);
					}

					Attempts++;
					
					return result;
				}
				catch (Exception ex)
				{
					Engine.GetEngine().UnexpectedException(ex);
				}
				return null;
			}
		}
		
		public void Purge(FolderState item)
		{
			lock (this)
			{ 
				if (map.ContainsKey(item.Path.Key))
				{
					map.Remove(item.Path.Key);
					// Removal from the list uses Equals, which compares paths.
					vector.Remove(item);
				}
			}
		}
		
		public void Flush()
		{
			lock (this)
			{
				vector.Clear();
				map.Clear();
			}
		}

		void Touch(FolderState item)
		{
			lock (this)
			{
				if (map.ContainsKey(item.Path.Key))
				{
					if (!vector.Contains(item))
					{
						FolderState have = map[item.Path.Key] as FolderState;
						if (have == null)
						{
							Tracer.Trace("***** Folder Cache has key but null item! ");
						}
						else
						{
							Tracer.Trace("***** Folder Cache has key but no matching item! ");
							Tracer.Format("Passed item key={0} path={1}", item.Path.Key, item.Path);
							Tracer.Format("Stored state key={0} path={1}", have.Path.Key, have.Path);
						}
					}
					
					// vector-based LRU cache; the hashtable gives fast lookup
					vector.Remove(item);
					vector.Add(item);
					map[item.Path.Key] = item;
				}
			}
		}
	}
}
