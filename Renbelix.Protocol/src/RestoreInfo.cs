using System;
using System.Collections;

namespace Renbelix.Protocol
{
	/// <summary>
	/// A data object representing information about the restore semantics of a monitor.
	/// </summary>
	[Serializable]
	public class RestoreInfo : InfoObject
	{
		/// <summary>
		/// Creates an RestoreInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new RestoreInfo instance with.
		/// </param>
		public RestoreInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// Creates a new RestoreInfo
		/// </summary>
		/// <param name="restoreType">
		/// Type indicates how this object should be restored to share members upon restore.
		/// </param>
		/// <param name="OSLoginName">
		/// Name of the operating system user that created the monitor. Used by the client to determine who
		/// created the monitor in the case of multiple users of  the same client.
		/// </param>
		/// <param name="sysSpecialFolderID">
		/// If the restore_special_folder is used the SystemSpecialFolderID should specify
		/// which of the standard shell folders this monitor points to on the client.
		/// </param>
		/// <param name="displayName">
		/// If non-null, displayName will be the user visible name for the monitor. If null
		/// the client will calculate a reasonable name: name is the base name of the other data.
		/// </param>
		public RestoreInfo(RestoreType restoreType, string OSLoginName, string sysSpecialFolderID, string displayName)
		{
			// The type is always set. The optional strings that follow are assigned only when
			// non-null, so null ones stay unset and are left out of the table.
			this.RestoreType = restoreType;

			if ( sysSpecialFolderID != null )
				this.SystemSpecialFolderID = sysSpecialFolderID;

			if ( displayName != null )
				this.DisplayName = displayName;
		}

		/// <summary>
		/// Creates a new RestoreInfo
		/// </summary>
		/// <param name="restoreType">
		/// Type indicates how this object should be restored to share members upon restore.
		/// </param>
		/// <param name="osLoginName">
		/// Name of the operating system user that created the monitor. Used by the client to determine who
		/// created the monitor in the case of multiple users of  the same client.
		/// </param>
		/// <param name="CSIDL_value">
		/// CSIDL_value indicates which shell folder this monitor points to on the client.
		/// </param>
		/// <param name="displayName">
		/// If non-null, displayName will be the user visible name for the monitor. If null
		/// the client will calculate a reasonable name: name is the base name of the other data.
		/// </param>
		public RestoreInfo(RestoreType restoreType, string osLoginName, int CSIDL_value, string displayName) :
			this(restoreType, osLoginName, null, displayName)
		{
			// Runs after the chained constructor, which received null for the folder id, so this
			// value always wins. The int is cast to Environment.SpecialFolder and stored by name.
			// Example: 0 gives "Desktop", while a value with no enum member comes out as its
			// digits.
			this.SystemSpecialFolderID = ((Environment.SpecialFolder)CSIDL_value).ToString();
		}

		/// <summary>
		/// Gets or sets the name of the current user that created the monitor.
		/// </summary>
		[InfoProperty("sysUserName")]
		public string CreatedBySystemUserName { get { return _createdBySystemUserName; } set { _createdBySystemUserName = value; } }

		/// <summary>
		/// Gets or sets the system special folder id of the current monitor.
		/// </summary>
		[InfoProperty("sysSpecFolderID")]
		public string SystemSpecialFolderID { get { return _systemSpecialFolderID; } set { _systemSpecialFolderID = value; } }

		/// <summary>
		/// Gets or sets the restore type of the current monitor.
		/// </summary>
		[InfoProperty("restoreType")]
		public RestoreType RestoreType { get { return _restoreType; } set { _restoreType = value; } }

		/// <summary>
		/// Gets or sets the display name of the current monitor.
		/// </summary>
		[InfoProperty("displayName")]
		public string DisplayName { get { return _displayName; } set { _displayName = value; } }

		/// <summary>
		/// CreatedBySystemUserName is set only by the property setter or from a table.
		/// </summary>
		private string	_createdBySystemUserName;
		private string	_systemSpecialFolderID;
		private RestoreType _restoreType;
		private string _displayName;
	}
}
