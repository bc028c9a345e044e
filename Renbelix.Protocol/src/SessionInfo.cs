using System;
using System.Collections;

namespace Renbelix.Protocol
{
	/// <summary>
	/// A data object representing the session object used to pass session back in URI.
	/// </summary>
	[Serializable]
	public class SessionInfo : InfoObject
	{
		/// <summary>
		/// Creates a new SessionInfo
		/// </summary>
		public SessionInfo() {}
		/// <summary>
		/// Creates an SessionInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information for this SessionInfo instance.
		/// </param>
		public SessionInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// KeyExchangeData is the encypted string for starting the secure comm session.
		/// </summary>
		[InfoProperty("KeyExchangeData")]
		public string KeyExchangeData { get { return _keyExchangeData; } set { _keyExchangeData = value; } }
			
		/// <summary>
		/// The protocol key is "KeyExchangeData", capitalized, unlike the camelCase
		/// "keyExchangeData" used by ClientInfo and UserInfo. Both sides must keep this exact
		/// casing, because Hashtable keys are matched case-sensitively.
		/// </summary>
		private string	_keyExchangeData;
	}

	/// <summary>
	/// A data object representing a share.
	/// </summary>
	[Serializable]
	public class ShareInfo : InfoObject
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ShareInfo"/> class.
		/// </summary>
		public ShareInfo() 
		{
			// A locally created share defaults to an Add action and a local share type.
			this.Action = InfoAction.Add;
			this.ShareType = ShareType.LocalShare;

			// These empty lists are created only here, so a new share serializes empty lists
			// rather than omitting the keys. A share read from a table keeps null for any list key
			// that is absent or null.
			this.RemoteUsers = new ArrayList();
			this.LocalUsers = new ArrayList();
			this.LocalClients = new ArrayList();
		}
		/// <summary>
		/// Creates an ShareInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new ShareInfo instance with.
		/// </param>
		public ShareInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// Gets or sets the name of the folder associated with this ShareInfo instance.
		/// </summary>
		[InfoProperty("name")]
		public string Name
		{
			// Setting the name has no effect on the id, which stays the uuid assigned at
			// construction or received as "id".
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Gets or sets the monitor id of the current share.
		/// </summary>
		[InfoProperty("monitorId")]
		public string MonitorID { get { return _monitorID; } set { _monitorID = value; } }

		/// <summary>
		/// Gets or sets the relative path of the current share.
		/// </summary>
		[InfoProperty("relpath")]
		public string Relpath { get { return _relpath; } set { _relpath = value; } }
		
		/// <summary>
		/// Gets or sets the size of the current share.
		/// </summary>
		[InfoProperty("size")]
		public int Size { get { return _size; } set { _size = value; } }
		
		/// <summary>
		/// Gets or sets whether to delete the current share.
		/// </summary>
		[InfoProperty("isDeleted")]
		public bool IsDeleted { get { return _isDeleted; } set { _isDeleted = value; } }

		/// <summary>
  		/// Gets or sets the type of the current share.
		/// </summary>
		[InfoProperty("shareType")]
		public ShareType ShareType { get { return _shareType; } set { _shareType = value; } }
	
		/// <summary>
		/// Gets or sets the creator of the current share.
		/// </summary>
		[InfoProperty("creatorUserId")]
		public string LocalCreatorID { get { return _localCreatorID; } set { _localCreatorID = value; } }

		/// <summary>
		/// Gets or sets the user id of the creator of the person whom this share
		/// is directed to.
		/// </summary>
		[InfoProperty("creator")]
		public int RemoteCreatorID { get { return _remoteCreatorID; } set { _remoteCreatorID = value; } }

		/// <summary>
		/// If the remote creator id is not 0 then this tells the email address of the
		/// client this is being delivered for.
		/// </summary>
		[InfoProperty("creatorEmail")]
		public string CreatorEmail { get { return _creatorEmail; } set { _creatorEmail = value; } }

		/// <summary>
		/// Gets or sets the last change of the current share.
		/// </summary>
		[InfoProperty("lastChange")]
		public DateTime LastChange { get { return _lastChange; } set { _lastChange = value; } }
		
		/// <summary>
		/// Gets or sets the message of the current share.
		/// </summary>
		[InfoProperty("message")]
		public string Message { get { return _message; } set { _message = value; } }
		
		/// <summary>
		/// Gets or sets the share permission of the current share.
		/// </summary>
		[InfoProperty("sharePermission")]
		public SharePermission SharePermission { get { return _sharePermission; } set { _sharePermission = value; } }
		
		/// <summary>
		/// Gets or sets the local clients of the current share.
		/// </summary>
		[InfoProperty("localClients")]
		public ArrayList LocalClients { get { return _localClients; } set { _localClients = value; } }

		/// <summary>
		/// Gets or sets the local users of the current share.
		/// </summary>
		[InfoProperty("localUsers")]
		public ArrayList LocalUsers { get { return _localUsers; } set { _localUsers = value; } }

		/// <summary>
		/// Gets or sets the remote users of the current share.
		/// </summary>
		[InfoProperty("remoteUsers")]
		public ArrayList RemoteUsers { get { return _remoteUsers; } set { _remoteUsers = value; } }
			
		private string	_name;
		private string	_monitorID;
		private string	_relpath;
		private int		_size;
		private bool	_isDeleted;
		private ShareType	_shareType;
		private string	_localCreatorID;
		/// <summary>
		/// The remote creator is an int under the key "creator", separate from the string
		/// LocalCreatorID under "creatorUserId". It is always sent, as 0 when unset.
		/// </summary>
		private int		_remoteCreatorID;
		private string	_creatorEmail;
		/// <summary>
		/// Always serialized; an unset value goes out as DateTime.MinValue.
		/// </summary>
		private DateTime _lastChange;
		private string	_message;
		private SharePermission	_sharePermission;
		/// <summary>
		/// The three lists are passed by reference into the table, not copied.
		/// </summary>
		private ArrayList _localClients;
		private ArrayList _localUsers;
		private ArrayList _remoteUsers;
	}

	/// <summary>
	/// A data object containing information about a user subscription.
	/// </summary>
	[Serializable]
	public class SubscriptionInfo : InfoObject
	{
		/// <summary>
		/// A new subscription gets a fresh uuid as its id. It starts as an active Add of type
		/// Subscription.
		/// </summary>
		public SubscriptionInfo(string monitorID, string shareID, string localPath)
		{
			this.Action = InfoAction.Add;
			this.MonitorID = monitorID;
			this.ShareID = shareID;
			this.LocalPath = localPath;
			this.Type = SubscriptionType.Subscription;
			this.State = SubscriptionState.Active;
			// DateTime.MinValue is the starting value. It is still sent, because DateTime is never
			// null.
			this.LastSynch = DateTime.MinValue;
		}

		/// <summary>
		/// Creates an SubscriptionInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new SubscriptionInfo instance with.
		/// </param>
		public SubscriptionInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// Gets or sets the value of the share ID associated with this SubscriptionInfo instance.
		/// </summary>
		[InfoProperty("shareId")]
		public string ShareID { get { return _shareID; } set { _shareID = value; } }

		/// <summary>
		/// Gets or sets the value of the monitor ID associated with this SubscriptionInfo instance.
		/// </summary>
		[InfoProperty("monitorId")]
		public string MonitorID { get { return _monitorID; } set { _monitorID = value; } }

		/// <summary>
		/// Gets or sets the value of the relative path associated with this SubscriptionInfo instance.
		/// </summary>
		[InfoProperty("relpath")]
		public string Relpath { get { return _relpath; } set { _relpath = value; } }

		/// <summary>
		/// Gets or sets the value of the client ID associated with this SubscriptionInfo instance.
		/// </summary>
		[InfoProperty("clientId")]
		public string ClientID { get { return _clientID; } set { _clientID = value; } }

		/// <summary>
		/// Gets or sets the value of the local path subscribed in the client's local file system.
		/// </summary>
		[InfoProperty("localPath")]
		public string LocalPath { get { return _localPath; } set { _localPath = value; } }

		/// <summary>
		/// Gets or sets the timestamp of when the client last synchronized it's content
		/// </summary>
		[InfoProperty("lastSynch")]
		public DateTime LastSynch { get { return _lastSynch; } set { _lastSynch = value; } }

		/// <summary>
		/// Gets or sets the subscription type associated with this SubscriptionInfo instance.
		/// </summary>
		[InfoProperty("type")]
		public SubscriptionType Type { get { return _type; } set { _type = value; } }

		/// <summary>
		/// Gets or sets the subscription state associated with this SubscriptionInfo instance.
		/// </summary>
		[InfoProperty("state")]
		public SubscriptionState State { get { return _state; } set { _state = value; } }

		private string	_shareID;
		private string	_monitorID;
		private string	_relpath;
		/// <summary>
		/// ClientID and Relpath are not set by the constructor and are omitted from the table until
		/// assigned.
		/// </summary>
		private string	_clientID;
		private string	_localPath;
		private DateTime _lastSynch;
		private SubscriptionType _type;
		/// <summary>
		/// On the Hashtable path, Type and State fall back to their enums' zero values when their
		/// keys are absent.
		/// </summary>
		private SubscriptionState _state;
	}

	/// <summary>
	/// A data object representing a user.
	/// </summary>
	[Serializable]
	public class UserInfo : InfoObject
	{
		/// <summary>
		/// Process-wide mutable sentinels, created once by the static constructor below.
		/// </summary>
		public static UserInfo SomeUser;
		public static UserInfo AllUsers;

		/// <summary>
		/// Initializes a new UserInfo
		/// </summary>
		public UserInfo()
		{
			// The default name is the OS user running the process. UserInfo(string) leaves it
			// null, so Name falls back to Email.
			Name = Environment.UserName;
		}

		/// <summary>
		/// Initialize a new UserInfo object with the specified identifier value.
		/// </summary>
		/// <param name="id">
		/// The ID of the user.
		/// </param>
		public UserInfo(string id) : base(id)
		{
		}

		/// <summary>
		/// Creates an UserInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new UserInfo instance with.
		/// </param>
		public UserInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// Runs once before first use of UserInfo. Each sentinel is identified by its fixed id, and
		/// its name is set to that id.
		/// </summary>
		static UserInfo()
		{
			// Setup AllUsers UserInfo instance
			AllUsers = new UserInfo("$AllUsers");
			AllUsers.Name = AllUsers.ID;

			SomeUser = new UserInfo("$SomeUser");
			SomeUser.Name = SomeUser.ID;
		}

		/// <summary>
		/// Gets or sets the service account ID associated with this instance.
		/// </summary>
		[InfoProperty("guid")]
		public int ServiceAccountID { get { return _serviceAccountID; } set { _serviceAccountID = value; } }

		/// <summary>
		/// Gets or sets the name associated with this instance.
		/// </summary>
		[InfoProperty("name")]
		public string Name
		{
			get
			{
				// The fallback happens in the getter, so serializing reads it as well. With no
				// name but an email, the "name" key carries the email, and a copy read back from
				// that table stores the email as a real name.
				if (_name == null)
				{
					// Both may be null, in which case Name is null and "name" is left out of the
					// table.
					return Email;
				}

				return _name;
			}
			set { _name = value; }
		}

		/// <summary>
		/// Gets or sets the client ID to access the service with for this instance.
		/// </summary>
		[InfoProperty("clientId")]
		public string ClientID { get { return _clientID; } set { _clientID = value; } }

		/// <summary>
		/// Gets or sets the public key associated with this instance.
		/// </summary>
		[InfoProperty("publicKey")]
		public string PublicKey { get { return _publicKey; } set { _publicKey = value; } }
		
		/// <summary>
		/// Gets or sets the key exchange data associated with this instance.
		/// </summary>
		[InfoProperty("keyExchangeData")]
		public string KeyExchangeData { get { return _keyExchangeData; } set { _keyExchangeData = value; } }
		
		/// <summary>
		/// Gets or sets the slurpee id associated with this instance.
		/// </summary>
		[InfoProperty("slurpeeId")]
		public string SlurpeeId { get { return _slurpeeID; } set { _slurpeeID = value; } }

		/// <summary>
		/// Gets or sets the email associated with this instance.
		/// </summary>
		[InfoProperty("email")]
		public string Email { get { return _email; } set { _email = value; } }

		/// <summary>
		/// Sent under the key "guid" but typed int; a non-int value in the table fails the set and
		/// is only logged.
		/// </summary>
		private int _serviceAccountID;
		private string _name;		// FullName
		private string _clientID;		// ClientId
		private string _publicKey;
		private string _keyExchangeData;
		private string _slurpeeID;
		private string _email;		// UserName
	}

	/// <summary>
	/// A data object containing version information about a file or a folder.
	/// </summary>
	[Serializable]
	public class VersionInfo : InfoObject
	{
		/// <summary>
		/// Creates an VersionInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new VersionInfo instance with.
		/// </param>
		public VersionInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// Behaves exactly like the base property. The id comes only from the table's "id" key,
		/// because this class has no other constructor.
		/// </summary>
		public override string ID
		{
			get { return base.ID; }
		}

		/// <summary>
		/// Gets or sets the value of the size of the file associated with this VersionInfo instance.
		/// If this is a directory this value will always be zero.
		/// </summary>
		[InfoProperty("size")]
		public int Size { get { return _size; } set { _size = value; } }

		/// <summary>
		/// Gets or sets the change type associated with this VersionInfo instance.
		/// </summary>
		[InfoProperty("changeType")]
		public FileChangeType ChangeType { get { return _changeType; } set { _changeType = value; } }

		/// <summary>
		/// Gets or sets the value of the client ID associated with this VersionInfo instance.
		/// </summary>
		[InfoProperty("clientId")]
		public string ClientID { get { return _clientID; } set { _clientID = value; } }

		/// <summary>
		/// Gets or sets the value of the last write time associated with this VersionInfo instance.
		/// </summary>
		[InfoProperty("date")]
		public int LastWriteTime { get { return _lastWriteTime; } set { _lastWriteTime = value; } }

		/// <summary>
		/// Gets or sets the value of the file attributes associated with this VersionInfo instance.
		/// </summary>
		[InfoProperty("attributes")]
		public int Attributes { get { return _attributes; } set { _attributes = value; } }

		/// <summary>
		/// Gets or sets the value of the posix file attributes associated with this VersionInfo instance.
		/// </summary>
		[InfoProperty("posixAttributes")]
		public int PosixAttributes { get { return _posixAttributes; } set { _posixAttributes = value; } }

		/// <summary>
		/// Gets or sets the value of the ID of the transaction that created this VersionInfo instance.
		/// </summary>
		[InfoProperty("transaction")]
		public string Transaction { get { return _transaction; } set { _transaction = value; } }
		
		private int _size;
		private FileChangeType _changeType;
		private string _clientID;
		/// <summary>
		/// LastWriteTime is an int under the key "date". Callers must agree on its unit, since
		/// nothing here converts it.
		/// </summary>
		private int _lastWriteTime;
		private int _attributes;
		private int _posixAttributes;
		private string _transaction;
	}

	/// <summary>
	/// Represents a change to a file system item
	/// </summary>
	public enum FileChangeType : int
	{
		/// <summary>
		/// No change
		/// </summary>
		None = 0,
		/// <summary>
		/// Indicates a file was edited
		/// </summary>
		Edit = 1,
		/// <summary>
		/// Indicates a file was added
		/// </summary>
		Add	= 2,
		/// <summary>
		/// Indicates a file was deleted
		/// </summary>
		Delete = 3,
		/// <summary>
		/// Indicates a file was restored
		/// </summary>
		Restore	= 4,
		/// <summary>
		/// Indicates a file's attributes has changed
		/// </summary>
		AttributeChange = 5,
		/// <summary>
		/// Indicates a file was renamed
		/// </summary>
		Rename = 6,
		/// <summary>
		/// Indicates the file could not be read
		/// </summary>
		Error = 7,
	}
}
