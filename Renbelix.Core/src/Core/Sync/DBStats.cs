using System;

namespace Renbelix.Core.Sync
{
	/// <summary>
	/// maintains information about the object database for this object
	/// </summary>
	[Serializable]
	public class DBStats
	{
		private long _totalWritesSinceDefrag;
		
		private int _unsynchCount;
		
		private bool _idle;

		/// <summary>
		/// Instantiate an extension to FolderState for defragmentation
		/// and other maintenance.
		/// </summary>
		public DBStats()
		{
			TotalWritesSinceDefrag = 0;
			UnsynchCount = 0;
			Idle = false;
		}

		/// <summary>
		/// number of unsynched items
		/// </summary>
		public int UnsynchCount
		{
			get { return _unsynchCount; }
			set { _unsynchCount = value; }
		}
		
		/// <summary>
		/// whether this folder is done scanning and has no pending updates
		/// </summary>
		public bool Idle
		{
			get { return _idle; }
			set { _idle = value; }
		}

		/// <summary>
		/// Count of database updates since last defragmentation.
		/// </summary>
		public long TotalWritesSinceDefrag
		{
			get
			{
				return _totalWritesSinceDefrag;
			}
			
			set
			{
				// Clamped at int.MaxValue even though the field is a long, so the count stops
				// growing instead of overflowing.
				_totalWritesSinceDefrag = value >= int.MaxValue ? int.MaxValue : value;
			}
		}
	}
}
