/*
 * Holds a folder's integer key and weak references to its FolderState and WatchedFolder, so it can
 * reach them without keeping them alive. The hash code is that key. Each getter returns null once
 * its target has been collected or cleared. The FolderState getter also drops a state marked
 * deleted. Querying is a plain flag that nothing here reads.
 */
using Renbelix.Util;

namespace Renbelix.Core.Sync
{
    public class HFolder
    {
        /// <summary>
        /// Set once in a constructor and used directly as the hash code.
        /// </summary>
        private readonly int _key;
        private System.WeakReference _folderState;
        private System.WeakReference _watchedFolder;
        private bool _querying = false;

        public HFolder(WatchedFolder folder)
        {
            _key = folder.Key;
            _watchedFolder = new System.WeakReference(folder);
        }

        public HFolder(FolderState state)
        {
            _key = state.Path.Key;
            _folderState = new System.WeakReference(state);
        }

        /// <summary>
        /// Built from a path alone, both references stay null until assigned through the setters.
        /// </summary>
        public HFolder(FPath path)
        {
            _key = path.Key;
        }

        public override int GetHashCode()
        {
            return _key;
        }

        public int Key
        {
            get { return _key; }
        }

        public bool Querying
        {
            get { return _querying; }
            set { _querying = value; }
        }

        public FolderState FolderState
        {
            get
            {
                if (_folderState == null || !_folderState.IsAlive) return null;
                var r = _folderState.Target as FolderState;
                // A deleted state is handled like a collected one: the setter clears the
                // reference, so later reads return null at the first check.
                if (r.Deleted)
                {
                    r = null;
                    FolderState = null;
                }
                return r;
            }
            set
            {
                if (value == null)
                {
                    _folderState = null;
                    return;
                }
                if (_folderState == null)
                {
                    _folderState = new System.WeakReference(value);
                    return;
                }
                // Retargets the existing WeakReference instead of allocating a new one.
                _folderState.Target = value;
            }
        }

        public WatchedFolder WatchedFolder
        {
            get
            {
                if (_watchedFolder == null || !_watchedFolder.IsAlive) return null;
                return _watchedFolder.Target as WatchedFolder;
            }
            set
            {
                if (value == null)
                {
                    _watchedFolder = null;
                    return;
                }
                if (_watchedFolder == null)
                {
                    _watchedFolder = new System.WeakReference(value);
                    return;
                }
                _watchedFolder.Target = value;
            }
        }
    }
}
