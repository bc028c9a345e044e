using System;

using Renbelix.Protocol;
using Renbelix.Util;

namespace Renbelix.Core.Sync
{
	/// <summary>
	/// A file or folder as the watch state database keeps it. SyncState and FolderState query the
	/// fields _key and _parentKey (and WatchedFile's _nextReport and _counted) by name, so those
	/// names and types must stay. [NonSerialized] fields are not stored.
	/// </summary>
	public class WatchedItem
	{
		private FPathBox _path;
		private int _key;
		private int _parentKey;
		[NonSerialized] private bool _deleted;

		public WatchedItem(FPath path)
		{
			_path = new FPathBox(path);
			_key = path.Key;
			_parentKey = path.Parent == null ? 0 : path.Parent.Key;
		}

		public FPath FPath
		{
			get { return _path; }
		}

		/// <summary>
		/// Set once the item has been taken out of the database.
		/// </summary>
		public bool Deleted
		{
			get { return _deleted; }
			set { _deleted = value; }
		}
	}

	public class WatchedFolder : WatchedItem
	{
		public WatchedFolder(FPath path) : base(path)
		{
		}

		public int Key
		{
			get { return FPath.Key; }
		}
	}

	/// <summary>
	/// A watched file and where it stands with the server: the change not yet reported, the one
	/// reported and not yet confirmed, and the last one confirmed. NextReport is when it is due to
	/// be reported (UTC); DateTime.MaxValue while nothing is to be reported.
	/// </summary>
	public class WatchedFile : WatchedItem
	{
		private DateTime _nextReport = DateTime.MaxValue;
		private bool _counted;
		private DateTime _lastWriteTime;
		private FileChangeType _unreportedState;
		private FileChangeType _reportedState;
		private FileChangeType _confirmedState;

		/// <summary>
		/// True until the file is first stored.
		/// </summary>
		[NonSerialized] public bool isNew;
		[NonSerialized] private FolderState _home;
		[NonSerialized] private bool _modified;

		public WatchedFile(FPath path) : base(path)
		{
			isNew = true;
		}

		public string Name
		{
			get { return FPath.Name; }
		}

		/// <summary>
		/// The FolderState that the file was stored in or read from.
		/// </summary>
		public FolderState Home
		{
			get { return _home; }
			set { _home = value; }
		}

		/// <summary>
		/// Whether the file is counted in the unsynched counts.
		/// </summary>
		public bool Counted
		{
			get { return _counted; }
			set { _counted = value; }
		}

		public DateTime NextReport
		{
			get { return _nextReport; }
			set { Modify(ref _nextReport, value); }
		}

		public DateTime LastWriteTime
		{
			get { return _lastWriteTime; }
			set { Modify(ref _lastWriteTime, value); }
		}

		public FileChangeType UnreportedState
		{
			get { return _unreportedState; }
			set { Modify(ref _unreportedState, value); }
		}

		public FileChangeType ReportedState
		{
			get { return _reportedState; }
			set { Modify(ref _reportedState, value); }
		}

		public FileChangeType ConfirmedState
		{
			get { return _confirmedState; }
			set { Modify(ref _confirmedState, value); }
		}

		/// <summary>
		/// Due at once while there is a change to report or a report is unconfirmed; never
		/// otherwise.
		/// </summary>
		public void ScheduleReport()
		{
			NextReport = UnreportedState == FileChangeType.None && ReportedState == FileChangeType.None
				? DateTime.MaxValue : DateTime.UtcNow;
		}

		/// <summary>
		/// Stores the file when it is new or has changed since it was last stored.
		/// </summary>
		public void SaveIfModified(SyncState state)
		{
			if(isNew || _modified)
			{
				state.Store(this);
				_modified = false;
			}
		}

		private void Modify<T>(ref T field, T value)
		{
			if(!field.Equals(value))
			{
				field = value;
				_modified = true;
			}
		}
	}
}
