using System;
using System.Collections;
using System.Reflection;

namespace Renbelix.Protocol
{
	/// <summary>
	/// Base class for all data interchange objects.
	/// </summary>
	[Serializable]
	public class InfoObject
	{
		// Object identifier
		private string _id;
		/// <summary>
		/// Defaults to InfoAction.None only through the id constructors. The Hashtable constructor
		/// leaves it at the enum's zero value unless the table carries an "action" key.
		/// </summary>
		private InfoAction	_action;

		/// <summary>
		/// Creates an InfoObject instance with a new uuid.
		/// </summary>
		protected InfoObject() : this(Guid.NewGuid().ToString())
		{
		}

		/// <summary>
		/// Creates an InfoObject instance using idValue as the object id.
		/// </summary>
		protected InfoObject(string idValue)
		{
			// Only the indexer changes the id later. Equals and GetHashCode both rely on it, so it
			// must not change while the object is a hashtable key.
			this._id = idValue;

			_action = InfoAction.None;
		}

		/// <summary>
		/// Creates an InfoObject instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new InfoObject instance with.
		/// </param>
		protected InfoObject(Hashtable info)
		{
			// Any exception is written to the console and swallowed. A value that does not fit its
			// property leaves only that property unset; the other properties are still read.
			try
			{
				// With a null table the id stays null. GetHashCode then throws, because it calls
				// _id.GetHashCode().
				if(info == null)
				{
					return;
				}

				// Without an "id" key the id also stays null. A new uuid is never generated on
				// this path.
				if(info.Contains("id"))
				{
					_id = (string)info["id"];
				}

				// GetType() returns the runtime subclass, so the subclass's properties are read
				// along with the inherited Action.
				Type type = this.GetType();								// Get InfoObject subclass type
				// Only public properties are found, so a key on a non-public property is never
				// populated.
				PropertyInfo[] infoProperties = type.GetProperties();	// Get all public properties of the class

				// Iterate through all the properties
				foreach (PropertyInfo infoProperty in infoProperties)
				{
					try
					{
						// For each custom attribute that is an InfoPropertyAttribute
						foreach (object propertyAttribute in infoProperty.GetCustomAttributes(true))
						{
							// Properties without an InfoPropertyAttribute are skipped. This includes
							// ID, whose value travels only under the literal "id" key.
							InfoPropertyAttribute att = propertyAttribute as InfoPropertyAttribute;

							// If it is one of ours
							if(att != null)
							{
								// If the specified data contains our attribute
								if(info.Contains(att.Key) && info[att.Key] != null)
								{
									// If the property is a subclass of InfoObject
									if(infoProperty.PropertyType.IsSubclassOf(typeof(InfoObject)))
									{
										// Get the Hashtable representing the property
										Hashtable infoHash = info[att.Key] as Hashtable;

										// If the property hashtable contains info
										if(infoHash != null && infoHash.Count > 0)
										{
											// Get the constructor used to instantiate the property
											ConstructorInfo constructorInfo = infoProperty.PropertyType.GetConstructor(new Type[] { typeof(Hashtable) } );
										
											// Instantiate the property and set its value
											infoProperty.SetValue(this, constructorInfo.Invoke( new object[] { infoHash } ), null);
										}
										// Otherwise, the property is being set to null
										else
										{
											// A nested object sent as an empty or non-Hashtable value
											// clears the property to null. It is not left unchanged.
											infoProperty.SetValue(this, null, null);
										}
									}
									// Else if the property is an enumeration
									else if(infoProperty.PropertyType.IsEnum)
									{
										// Set the property to the enumeration value
										infoProperty.SetValue(this, Enum.Parse(infoProperty.PropertyType, info[att.Key].ToString()), null);
									}
									else
									{
										// Set the property to the value in the hashtable
										infoProperty.SetValue(this, info[att.Key], null);
									}
								} /* No else: Leave the property unchanged */
							}
						}
					}
					catch(Exception ex)
					{
						// A value that does not fit this property is written to the console and leaves only
						// this property unset; the other properties are still read.
						Console.WriteLine(ex.ToString());
					}
				}
			}
			catch(Exception ex)
			{
				// No exception leaves this constructor.
				Console.WriteLine(ex.ToString());
			}
		}

		#region IEquatable
		/// <summary>
		/// Determines whether the specified Object is equal to the current object.
		/// </summary>
		/// <param name="obj">
		/// The Object to compare with the current object.
		/// </param>
		/// <returns>
		/// true if the specified Object is equal to the current object; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			// Only the ID is compared, not the runtime type. A ClientInfo and a UserInfo with the
			// same id count as equal.
			InfoObject compareTo = obj as InfoObject;
	
			// Two objects that both have a null id also compare equal.
			return compareTo != null && this.ID == compareTo.ID;
		}
		
		/// <returns>
		/// A 32-bit signed integer hash code.
		/// </returns>
		public override int GetHashCode() 
		{
			// Must stay consistent with Equals: same id, same hash.
			return _id.GetHashCode();
		}
		#endregion


		/// <summary>
		/// Sets a value by its key in the hashtable form; "id" sets the ID.
		/// </summary>
		public object this[string key]
		{
			set
			{
				if(key == "id")
					_id = (string)value;
			}
		}

		/// <summary>
		/// Gets the ID of the current object.
		/// </summary>
		public virtual string ID { get { return _id; } }

		/// <summary>
		/// Creates a string representation of the current object.
		/// </summary>
		/// <returns>
		/// A string reprsenetation of the current object.
		/// </returns>
		public override string ToString()
		{
			// Example: ClientInfo.AllClients gives "ClientInfo[ID=$AllClients]".
			return string.Format("{0}[ID={1}]", this.GetType().Name, this.ID);
		}

		/// <summary>
		/// Converts an InfoObject to its hashtable representation.
		/// </summary>
		/// <param name="obj">
		/// The InfoObject instance to convert to its hashtable representation.
		/// </param>
		/// <returns>
		/// The InfoObject hashtable representation.
		/// </returns>
		public static implicit operator Hashtable (InfoObject obj)
		{
			// Get all properties of the InfoObject subclass
			PropertyInfo[] infoProperties = obj.GetType().GetProperties();
			// Create a hashtable with initial capacity the number of properties on the InfoObject subclass
			Hashtable infoHash = new Hashtable(infoProperties.Length);

			// Add the InfoObject id to the hashtable
			infoHash["id"] = obj.ID;

			// Iterate through all the properties
			foreach (PropertyInfo infoProperty in infoProperties)
			{
				// For each custom attribute that is an InfoPropertyAttribute
				foreach (object propertyAttribute in infoProperty.GetCustomAttributes(true))
				{
					// Conversion is the mirror of the Hashtable constructor. Each property with an
					// InfoPropertyAttribute is written under its key, so both sides must use the
					// same key.
					InfoPropertyAttribute att = propertyAttribute as InfoPropertyAttribute;

					// If it is one of ours
					if(att != null)
					{
						// Get the property value represented by this object
						object propertyObj = infoProperty.GetValue(obj, null);

						// Check for null values, do not add them to the InfoObject hashtable
						if(propertyObj != null)
						{
							// If the object is an InfoObject
							if (propertyObj is InfoObject)
							{
								// Nested objects are converted recursively into nested tables. The
								// receiving property type needs a public constructor taking a
								// Hashtable to read them back.
								infoHash[att.Key] = (Hashtable)(InfoObject)propertyObj;
							}
							// Else if the object is an enumeration
							else if (propertyObj.GetType().IsEnum)
							{
								// Enums travel as their integer value. Example:
								// FileChangeType.Delete is written as 3, and Enum.Parse on "3"
								// restores it.
								infoHash[att.Key] = (int)propertyObj;
							}
							else
							{
								// Other values, including ArrayList and Hashtable properties, are
								// stored as the same reference, so changes to the table's entry
								// show through the object. Value types are always written, even
								// when zero, false or DateTime.MinValue.
								infoHash[att.Key] = propertyObj;
							}
						}
					}
				}
			}
			
			// Null properties are absent from the result. A reader built from it therefore leaves
			// those properties unchanged rather than clearing them.
			return infoHash;
		}

		/// <summary>
		/// Gets or sets the action associated with this InfoObject instance.
		/// </summary>
		[InfoProperty("action")]
		public InfoAction Action { get { return _action; } set { _action = value; } }
	}

	/// <summary>
	/// Represents an alert type.
	/// </summary>
	public enum AlertType : int
	{
		/// <summary>
		/// Indicates an alert.
		/// </summary>
		Alert = 0,
		/// <summary>
		/// Indicates an assert.
		/// </summary>
		Assert = 1,
		/// <summary>
		/// Releases (withdraws) the asserted alert of the same id.
		/// </summary>
		Release = 2,
		/// <summary>
		/// Indicates an auditable action.
		/// </summary>
		Activity = 3,
		/// <summary>
		/// A quick status, kept only in the activity log.
		/// </summary>
		Status = Activity,
		/// <summary>
		/// Withdraws the alert of the same id.
		/// </summary>
		Clear = Release,
		/// <summary>
		/// One alert per class, replaced when posted again.
		/// </summary>
		Class = Assert,
		Singleton = Assert,
		/// <summary>
		/// A subscription's drive went missing, or came back (which withdraws that alert).
		/// </summary>
		UndetectedDrive = Assert,
		NewDrive = Clear,
		/// <summary>
		/// The client's own alerts, shown and never posted.
		/// </summary>
		Simple = Alert,
		Modal = Alert,
	}

	/// <summary>
	/// A data object representing an alert.
	/// </summary>
	[Serializable]
	public class AlertInfo : InfoObject
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AlertInfo"/> class.
		/// </summary>
		/// <remarks>
		/// 	<para>
		/// This constructor defaults to <see cref="AlertType.Alert"/> as the alert type.
		/// </para>
		/// </remarks>
		/// <param name="classID">
		/// The GUID identifying the alert class
		/// </param>
		/// <param name="args">
		/// The arguments for the alert class.
		/// </param>
		public AlertInfo(string classID, params object [] args) : this(classID, AlertType.Alert, args)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="AlertInfo"/> class of a specified type.
		/// </summary>
		/// <param name="classID">
		/// The GUID identifying the alert class
		/// </param>
		/// <param name="type">
		/// The type of the alert.
		/// </param>
		/// <param name="args">
		/// The arguments for the alert class.
		/// </param>
		public AlertInfo(string classID, AlertType type, params object [] args) : base(type == AlertType.Alert ? Guid.NewGuid().ToString() : classID)
		{
			// Passing an explicit null for args makes the ArrayList constructor throw.
			this.Arguments = new ArrayList(args);
			// Local time, not UTC.
			this.Timestamp = DateTime.Now;
			// Only type Alert gets a fresh uuid as its id. Every other type uses classID as the
			// id, so two such alerts with the same class compare equal.
			this.AlertType = type;
			this.ClassID = classID;
		}

		/// <summary>
		/// Creates an AlertInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new AlertInfo instance with.
		/// </param>
		public AlertInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// Gets or sets the arguments for this alert.
		/// </summary>
		[InfoProperty("arguments")]
		public ArrayList Arguments { get { return _arguments; } set { _arguments = value; } }
		/// <summary>
		/// Gets or sets the class id for this alert.
		/// </summary>
		[InfoProperty("classId")]
		public string ClassID { get { return _classID; } set { _classID = value; } }
		/// <summary>
		/// Gets or sets the timestamp for this alert.
		/// </summary>
		[InfoProperty("timestamp")]
		public DateTime Timestamp { get { return _timestamp; } set { _timestamp = value; } }
		/// <summary>
		/// Gets or sets the alert type for this alert.
		/// </summary>
		[InfoProperty("alertType")]
		public AlertType AlertType { get { return _alertType; } set { _alertType = value; } }

		/// <summary>
		/// Filled by the constructors above. On the Hashtable path, any field whose key is missing
		/// keeps its default.
		/// </summary>
		private ArrayList	_arguments;
		private string		_classID;
		private DateTime	_timestamp;
		private AlertType	_alertType;
	}

	/// <summary>
	/// A data object representing information about a RenbelixServer appliance.
	/// </summary>
	[Serializable]
	public class ApplianceInfo : InfoObject
	{
		/// <summary>
		/// Creates a new ApplianceInfo
		/// </summary>
		public ApplianceInfo() {}

		/// <summary>
		/// Creates an ApplianceInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new ApplianceInfo instance with.
		/// </param>
		public ApplianceInfo(Hashtable info) : base(info) { }


		/// <summary>
		/// Gets or sets the name of this appliance.
		/// </summary>
		[InfoProperty("name")]
		public string Name { get { return _name; } set { _name = value; } }

		/// <summary>
		/// Gets or sets the disk usage of this appliance.
		/// </summary>
		[InfoProperty("diskUsed")]
		public int DiskUsed { get { return _diskUsed; } set { _diskUsed = value; } }

		/// <summary>
		/// Gets or sets the free space of this appliance.
		/// </summary>
		[InfoProperty("diskFree")]
		public int DiskFree { get { return _diskFree; } set { _diskFree = value; } }
		
		/// <summary>
		/// Gets or sets the number of files being monitored by this appliance.
		/// </summary>
		[InfoProperty("numFiles")]
		public int NumFiles { get { return _numFiles; } set { _numFiles = value; } }
		
		/// <summary>
		/// Gets or sets the number of connected clients of this appliance.
		/// </summary>
		[InfoProperty("numClients")]
		public int NumClients { get { return _numClients; } set { _numClients = value; } }

		/// <summary>
		/// Gets or sets the service state of this appliance.
		/// </summary>
		[InfoProperty("serviceState")]
		public string ServiceState { get { return _serviceState; } set { _serviceState = value; } }
		
		/// <summary>
		/// Gets or sets the load average of this appliance.
		/// </summary>
		[InfoProperty("loadAverage")]
		public int LoadAverage { get { return _loadAverage; } set { _loadAverage = value; } }
			
		/// <summary>
		/// Sizes and counts are 32-bit ints on the wire, so values past int.MaxValue cannot be
		/// represented.
		/// </summary>
		private string	_name;
		private int		_diskUsed;
		private int		_diskFree;
		private int		_numFiles;
		private int		_numClients;
		private string	_serviceState;
		private int		_loadAverage;
	}

	/// <summary>
	/// A data object representing client activity.
	/// </summary>
	public class ClientActivityInfo : InfoObject
	{
		/// <summary>
		/// Creates a new ClientActivityInfo
		/// </summary>
		public ClientActivityInfo() {}

		/// <summary>
		/// Creates an ClientActivityInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new ClientActivityInfo instance with.
		/// </param>
		public ClientActivityInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// Gets or sets the uploads of the current client.
		/// </summary>
		[InfoProperty("uploads")]
		public int Uploads { get { return _uploads; } set { _uploads = value; } }

		/// <summary>
		/// Gets or sets the downloads of the current client.
		/// </summary>
		[InfoProperty("downloads")]
		public int Downloads { get { return _downloads; } set { _downloads = value; } }

		/// <summary>
		/// Gets or sets the tasks of the current client.
		/// </summary>
		[InfoProperty("tasks")]
		public int Tasks { get { return _tasks; } set { _tasks = value; } }

		/// <summary>
		/// Zero unless set or received; a missing key cannot be told apart from a real zero.
		/// </summary>
		private int _uploads;
		private int _downloads;
		private int _tasks;
	}

	/// <summary>
	/// A data object representing client health information.
	/// </summary>
	[Serializable]
	public class ClientHealthInfo : InfoObject
	{
		/// <summary>
		/// Creates a new ClientHealthInfo
		/// </summary>
		public ClientHealthInfo() {}

		/// <summary>
		/// Creates an ClientHealthInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new ClientHealthInfo instance with.
		/// </param>
		public ClientHealthInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// Gets or sets the time of the receipt of this health report.
		/// </summary>
		[InfoProperty("date")]
		public DateTime Date { get { return _date; } set { _date = value; } }
		
		/// <summary>
		/// Gets or sets the disk usage of the current client.
		/// </summary>
		[InfoProperty("usage")]
		public int DiskUsage { get { return _diskUsage; } set { _diskUsage = value; } }

		/// <summary>
		/// Gets or sets the disk capacity of the current client.
		/// </summary>
		[InfoProperty("capacity")]
		public int DiskCapacity { get { return _diskCapacity; } set { _diskCapacity = value; } }

		/// <summary>
		/// Gets or sets the OS version of the current host of the client.
		/// </summary>
		[InfoProperty("osVersion")]
		public string OSVersion { get { return _osVersion; } set { _osVersion = value; } }

		/// <summary>
		/// Gets or sets the operating system description of the current host of the client.
		/// </summary>
		[InfoProperty("description")]
		public string Description { get { return _description; } set { _description = value; } }

		/// <summary>
		/// Gets or sets the uptime of the current host of the client.
		/// </summary>
		[InfoProperty("uptime")]
		public int Uptime { get { return _uptime; } set { _uptime = value; } }

		/// <summary>
		/// Gets or sets the serial number of the current host of the client.
		/// </summary>
		[InfoProperty("serialNumber")]
		public string SerialNumber { get { return _serialNumber; } set { _serialNumber = value; } }
		
		/// <summary>
		/// Gets or sets the software version of the current host of the client.
		/// </summary>
		[InfoProperty("softwareVersion")]
		public string SoftwareVersion { get { return _softwareVersion; } set { _softwareVersion = value; } }

		/// <summary>
		/// Gets or sets the install date of the current host of the client.
		/// </summary>
		[InfoProperty("dateInstalled")]
		public DateTime DateInstalled { get { return _dateInstalled; } set { _dateInstalled = value; } }

		/// <summary>
		/// Gets or sets the current user the client is running on behalf of.
		/// </summary>
		[InfoProperty("currentUser")]
		public string CurrentUser { get { return _currentUser; } set { _currentUser = value; } }

		/// <summary>
		/// Gets or sets the Renbelix runtime version of the client.
		/// </summary>
		[InfoProperty("runtimeRev")]
		public string RuntimeVersion { get { return _runtimeVersion; } set { _runtimeVersion = value; } }

		/// <summary>
		/// Gets or sets the network domain name of the current host of the client.
		/// </summary>
		[InfoProperty("domainName")]
		public string DomainName { get { return _domainName; } set { _domainName = value; } }

		/// <summary>
		/// Gets or sets the security revision of the Renbelix protocol support by the client.
		/// </summary>
		[InfoProperty("securityRev")]
		public string SecurityRev { get { return _securityRev; } set { _securityRev = value; } }
		
		/// <summary>
		/// Gets or sets the communication protocol revision of the Renbelix protocol supported by the client.
		/// </summary>
		[InfoProperty("commProtocolRev")]
		public string CommProtocolRev { get { return _commProtocolRev; } set { _commProtocolRev = value; } }
		
		/// <summary>
		/// Gets or sets the serial number of the appliance that is supporting the client.
		/// </summary>
		[InfoProperty("homeSlurpeeSerialNumber")]
		public string HomeSlurpeeSerialNumber { get { return _homeSlurpeeSerialNumber; } set { _homeSlurpeeSerialNumber = value; } }

		/// <summary>
		/// Gets or sets a hashtable of attached monitors of the current host of the client.
		/// </summary>
		/// <remarks>
		/// The hashtable is of the form HashtableOfResolutions(string) -> Count(integer).
		/// </remarks>
		[InfoProperty("attachedMonitors")]
		public Hashtable AttachedMonitors { get { return _attachedMonitors; } set { _attachedMonitors = value; } }

		/// <summary>
		/// Gets or sets the free memory of the current host of the client.
		/// </summary>
		[InfoProperty("memory")]
		public int Memory { get { return _memory; } set { _memory = value; } }

		/// <summary>
		/// Gets or sets the product model of the current host of the client.
		/// </summary>
		[InfoProperty("model")]
		public string Model { get { return _model; } set { _model = value; } }

		/// <summary>
		/// Gets or sets the network IP address of the current host of the client.
		/// </summary>
		[InfoProperty("ipAddress")]
		public string IPAddress { get { return _ipAddress; } set { _ipAddress = value; } }

		/// <summary>
		/// Gets or sets the thermal status of the current host of the client.
		/// </summary>
		[InfoProperty("thermalStatus")]
		public string ThermalStatus { get { return _thermalStatus; } set { _thermalStatus = value; } }

		/// <summary>
		/// Gets or sets the machine name of the current host of the client.
		/// </summary>
		[InfoProperty("name")]
		public string Name { get { return _name; } set { _name = value; } }

		/// <summary>
		/// Both DateTime fields are always serialized; an unset one goes out as DateTime.MinValue.
		/// </summary>
		private DateTime _date;
		private int	_diskUsage;
		private int	_diskCapacity;
		private string _osVersion;
		private string _description;
		private int _uptime;
		private string _serialNumber;
		private string _softwareVersion;
		private DateTime _dateInstalled;
		private string _currentUser;
		private string _runtimeVersion;
		private string _domainName;
		private string _securityRev;
		private string _commProtocolRev;
		private string _homeSlurpeeSerialNumber;
		/// <summary>
		/// Sent as the same Hashtable reference, not copied.
		/// </summary>
		private Hashtable _attachedMonitors;
		private int _memory;
		private string _model;
		private string _ipAddress;
		private string _thermalStatus;
		/// <summary>
		/// This shares the protocol key "name" with other classes, but each class's table is read
		/// on its own, so the keys do not conflict.
		/// </summary>
		private string _name;
	}

	/// <summary>
	/// A data object representing a client.
	/// </summary>
	[Serializable]
	public class ClientInfo : InfoObject
	{
		/// <summary>
		/// Process-wide, mutable instance shared by every caller. Changes to it are seen
		/// everywhere.
		/// </summary>
		public static ClientInfo AllClients;

		/// <summary>
		/// Initializes a new ClientInfo
		/// </summary>
		public ClientInfo()
		{
			// The default name is the local machine name, so a ClientInfo built on one host names
			// that host.
			Name = Environment.MachineName;
		}

		/// <summary>
		/// Creates an ClientInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new ClientInfo instance with.
		/// </param>
		public ClientInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// Intitializes a new ClientInfo object with the specified identifier value.
		/// </summary>
		/// <param name="id">
		/// The ID of the client.
		/// </param>
		public ClientInfo(string id) : base(id)
		{
			// This also runs for the AllClients sentinel, whose name is then overwritten in the
			// static constructor.
			Name = Environment.MachineName;
		}

		/// <summary>
		/// Runs once before first use of ClientInfo. The sentinel is identified by its fixed id
		/// "$AllClients", which Equals compares.
		/// </summary>
		static ClientInfo()
		{
			// Setup AllClients ClientInfo instance
			AllClients = new ClientInfo("$AllClients");
			// The sentinel's name mirrors its id, so it prints and serializes as "$AllClients"
			// rather than a machine name.
			AllClients.Name = AllClients.ID;
		}

		/// <summary>
		/// Gets or sets the name of the current client.
		/// </summary>
		[InfoProperty("name")]
		public string Name { get { return _name; } set { _name = value; } }

		/// <summary>
		/// Gets or sets the public key for the current client.
		/// </summary>
		[InfoProperty("publicKey")]
		public string PublicKey { get { return _publicKey; } set { _publicKey = value; } }

		/// <summary>
		/// Gets or sets the platform that the current client is running on.
		/// </summary>
		[InfoProperty("platform")]
		public string Platform { get { return _platform; } set { _platform = value; } }

		/// <summary>
		/// Gets or sets the Renbelix protocol versoin that is supported by the current client.
		/// </summary>
		[InfoProperty("protocolVersion")]
		public string ProtocolVersion { get { return _protocolVersion; } set { _protocolVersion = value; } }

		/// <summary>
		/// Gets or sets the key exchange data for the current client.
		/// </summary>
		[InfoProperty("keyExchangeData")]
		public string KeyExchangeData { get { return _keyExchangeData; } set { _keyExchangeData = value; } }

		/// <summary>
		/// Gets or sets whether the current client is remote to the service or not.
		/// </summary>
		[InfoProperty("remote")]
		public bool Remote { get { return _remote; } set { _remote = value; } }
		
		/// <summary>
		/// Gets or sets the time zone for the current client.
		/// </summary>
		[InfoProperty("timezone")]
		public string Timezone { get { return _timezone; } set { _timezone = value; } }

		private string _name;
		private string _publicKey;
		private string _platform;
		private string _protocolVersion;
		private string _keyExchangeData;
		/// <summary>
		/// Always serialized; false is indistinguishable from a missing key.
		/// </summary>
		private bool _remote;
		private string _timezone;
	}

	/// <summary>
	/// Client work information object used for running commands on a client
	/// </summary>
	[Serializable]
	public class ClientWorkInfo : InfoObject
	{
		/// <summary>
		/// Creates an ClientWorkInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new ClientWorkInfo instance with.
		/// </param>
		public ClientWorkInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// Behaves exactly like the base property. The id comes from the table's "id" key.
		/// </summary>
		public override string ID
		{
			get { return base.ID; }
		}

		/// <summary>
		/// Contains optional args for RPCs
		/// </summary>
		[InfoProperty("args")]
		public ArrayList Args
		{
			get { return _args; }
			set { _args = value; }
		}

		/// <summary>
		/// Notification that client has been contacted
		/// </summary>
		[InfoProperty("confirm")]
		public bool Confirm
		{
			get { return _confirm; }
			set { _confirm = value; }
		}

		/// <summary>
		/// Gets the result of executing the object's method
		/// </summary>
		[InfoProperty("result")]
		public object Result
		{
			// Stored and sent as-is unless it is an InfoObject, which becomes a nested table, or
			// an enum, which becomes its integer.
			get { return _result; }
			set { _result = value; }
		}

		/// <summary>
		/// The name of the method to invoke
		/// </summary>
		[InfoProperty("method")]
		public string Method
		{
			get { return _method; }
			set { _method = value; }
		}

		private ArrayList _args;
		private bool _confirm;
		private object _result;
		private string _method;
	}

	/// <summary>
	/// Pushes a file change to the client.
	/// </summary>
	[Serializable]
	public class FileChangeInfo : InfoObject
	{
		/// <summary>
		/// Creates a new FileChangeInfo
		/// </summary>
		public FileChangeInfo(string relpath) : base(relpath) {}

		/// <summary>
		/// Creates an FileChangeInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new FileChangeInfo instance with.
		/// </param>
		public FileChangeInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// The id is the relative path given to the constructor, so two changes to the same path
		/// compare equal.
		/// </summary>
		public override string ID
		{
			get { return base.ID; }
		}
		
		/// <summary>
		/// Gets or sets the value of the subscription Id associated with this FileChangeInfo instance.
		/// </summary>
		[InfoProperty("subscriptionId")]
		public string SubscriptionID { get { return _subscriptionID; } set { _subscriptionID = value; } }

		/// <summary>
		/// Gets or sets the value of the win32 file attributes associated with this FileChangeInfo instance.
		/// </summary>
		[InfoProperty("attributes")]
		public int Attributes { get { return _attributes; } set { _attributes = value; } }

		/// <summary>
		/// Gets or sets the value of the posix file attributes associated with this FileChangeInfo instance.
		/// </summary>
		[InfoProperty("posixAttributes")]
		public int PosixAttributes { get { return _posixAttributes; } set { _posixAttributes = value; } }

		/// <summary>
		/// Gets or sets the change type associated with this FileChangeInfo instance.
		/// </summary>
		[InfoProperty("changeType")]
		public FileChangeType ChangeType { get { return _changeType; } set { _changeType = value; } }

		/// <summary>
		/// Gets or sets the last modified time associated with this FileChangeInfo instance.
		/// </summary>
		[InfoProperty("lastAccessTime")]
		public int LastWriteTime { get { return _lastWriteTime; } set { _lastWriteTime = value; } }
		
		private string _subscriptionID;
		private int _attributes;
		private int _posixAttributes;
		private FileChangeType _changeType;
		/// <summary>
		/// The property is LastWriteTime but its protocol key is "lastAccessTime". Both sides must
		/// keep the key as it is.
		/// </summary>
		private int _lastWriteTime;
	}

	/// <summary>
	/// Acknowledges a file change from a subscription.
	/// </summary>
	[Serializable]
	public class FileConfirmInfo : InfoObject
	{
		/// <summary>
		/// Creates a new FileConfirmInfo
		/// </summary>
		public FileConfirmInfo(string relpath) : base(relpath) {}

		/// <summary>
		/// Creates an FileConfirmInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new FileConfirmInfo instance with.
		/// </param>
		public FileConfirmInfo(Hashtable info) : base(info) { }

		/// <summary>
		/// The id is the relative path passed to the constructor. Relpath is a separate property
		/// and is not set from it.
		/// </summary>
		public override string ID
		{
			get { return base.ID; }
		}

		/// <summary>
		/// Gets or sets the monitor id associated with this FileConfirmInfo instance.
		/// </summary>
		[InfoProperty("monId")]
		public string MonitorID { get { return _monitorID; } set { _monitorID = value; } }

		/// <summary>
		/// Gets or sets the relative path to the file associated with this FileConfirmInfo instance.
		/// </summary>
		[InfoProperty("relPath")]
		public string Relpath { get { return _relpath; } set { _relpath = value; } }

		/// <summary>
		/// Gets or sets the change type associated with this FileConfirmInfo instance.
		/// </summary>
		[InfoProperty("changeType")]
		public FileChangeType ChangeType { get { return _changeType; } set { _changeType = value; } }

		/// <summary>
		/// Gets or sets the reported timestamp for the file change that this instance is acknowledging.
		/// </summary>
		[InfoProperty("timestamp")]
		public int ReportedTimestamp { get { return _reportedTimestamp; } set { _reportedTimestamp = value; } }

		/// <summary>
		/// Gets or sets the subscription id for the file change that this instance is acknowledging.
		/// </summary>
		[InfoProperty("subId")]
		public string SubscriptionID { get { return _subscriptionID; } set { _subscriptionID = value; } }

		private string _monitorID;
		private string _relpath;
		private FileChangeType _changeType;
		private int _reportedTimestamp;
		private string _subscriptionID;
	}

	/// <summary>
	/// A data object representing a folder in a mirrored file system.
	/// </summary>
	[Serializable]
	public class FolderInfo : InfoObject
	{
		/// <summary>
		/// Process-wide mutable sentinel, identified by the fixed id "$RootFolder".
		/// </summary>
		public static FolderInfo RootFolder;

		/// <summary>
		/// Creates a new FolderInfo
		/// </summary>
		public FolderInfo(string relpath) : base(relpath) {}

		/// <summary>
		/// Creates an FolderInfo instance using the information specified in the hashtable.
		/// </summary>
		/// <param name="info">
		/// The information to populate the new FolderInfo instance with.
		/// </param>
		public FolderInfo(Hashtable info) : base(info) { }
		
		/// <summary>
		/// Runs once before first use of FolderInfo. The sentinel's name is set to its id.
		/// </summary>
		static FolderInfo()
		{
			// Setup RootFolder FolderInfo instance
			RootFolder = new FolderInfo("$RootFolder");
			RootFolder.Name = RootFolder.ID;
		}

		public override string ID
		{
			get { return base.ID; }
		}

		/// <summary>
		/// Gets or sets the name of the folder associated with this FolderInfo instance.
		/// </summary>
		[InfoProperty("name")]
		public string Name { get { return _name; } set { _name = value; } }

		/// <summary>
		/// Gets or sets the monitor id associated with this FolderInfo instance.
		/// </summary>
		[InfoProperty("monitorId")]
		public string MonitorID { get { return _monitorID; } set { _monitorID = value; } }

		/// <summary>
		/// Gets or sets the number of files in the current directory invluding child directories.
		/// </summary>
		[InfoProperty("fileCount")]
		public int FileCount { get { return _fileCount; } set { _fileCount = value; } }

		/// <summary>
		/// Gets or sets the number of child folders not including files contained in child directories.
		/// </summary>
		[InfoProperty("childCount")]
		public int ChildCount { get { return _childCount; } set { _childCount = value; } }
		
		/// <summary>
		/// Gets or sets the size of the folder.
		/// </summary>
		[InfoProperty("size")]
		public int Size { get { return _size; } set { _size = value; } }
		
		/// <summary>
		/// Gets or sets whether the folder is deleted or not.
		/// </summary>
		[InfoProperty("isDeleted")]
		public bool IsDeleted { get { return _isDeleted; } set { _isDeleted = value; } }

		private string _name;
		private string _monitorID;
		private int _fileCount;
		private int _childCount;
		private int _size;
		/// <summary>
		/// Size and counts are ints, and IsDeleted is always written, so false travels explicitly.
		/// </summary>
		private bool _isDeleted;
	}
}
