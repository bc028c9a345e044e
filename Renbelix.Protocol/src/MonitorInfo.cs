using System;
using System.Collections;

namespace Renbelix.Protocol
{
	/// <summary>
	/// A data object representing a monitor.
	/// </summary>
	[Serializable]
	public class MonitorInfo : InfoObject
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MonitorInfo"/> class.
		/// </summary>
		/// <param name="name">
		/// The name of monitor.
		/// </param>
		public MonitorInfo(string name) { this.Name = name; }

		/// <summary>
		/// Creates a MonitorInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new MonitorInfo instance with.
		/// </param>
		public MonitorInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// Gets or sets the name of this MonitorInfo instance.
		/// </summary>
		[InfoProperty("name")]
		public string Name
		{
			// A MonitorInfo built from a name gets a new uuid as its id; the name is not the id.
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Gets or sets the creator of the current monitor.
		/// </summary>
		[InfoProperty("creatorUserId")]
		public string CreatorUserID { get { return _creatorUserID; } set { _creatorUserID = value; } }

		/// <summary>
		/// Gets or sets the restore info of the current monitor.
		/// </summary>
		[InfoProperty("restoreInfo")]
		public RestoreInfo RestoreInfo { get { return _restoreInfo; } set { _restoreInfo = value; } }
		
		/// <summary>
		/// Gets or sets how long the versions of the current monitor live.
		/// </summary>
		[InfoProperty("versionMinimumAge")]
		public int VersionMinimumAge { get { return _versionMinimumAge; } set { _versionMinimumAge = value; } }

		private string	_name;
		private string	_creatorUserID;
		/// <summary>
		/// Sent as a nested table and rebuilt through RestoreInfo's Hashtable constructor, so that
		/// constructor must stay public.
		/// </summary>
		private RestoreInfo _restoreInfo;
		private int _versionMinimumAge;
	}
}
