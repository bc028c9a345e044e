/*
 * Client-side tree node for one service. It fetches its service entities from a ServiceNode,
 * registers remote event handlers on them, and mirrors their state into property-bag values that
 * the UI reads. Update calls go through a coalescer into DoUpdate, which opens the user session on
 * first use and then either refreshes the sync stats or clears them when the service is not up.
 * Incoming AlertInfo values become child AlertNode or ProblemFilesNode entries, and AlertCount is
 * kept equal to the child count. Email registration state, the local identity and an RSA key pair
 * are persisted in config under keys prefixed with the service serial, so Info must be readable
 * before any of them is used.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using Renbelix.Core;
using Renbelix.Core.Sharing;
using static Renbelix.Core.Invoker;
using Renbelix.Core.Notification;
using Renbelix.Core.Eventing;
using Renbelix.Core.Server;
using Renbelix.Core.Health;
using Renbelix.Util.Crypto;
using Renbelix.Protocol;
using Renbelix.Res;

namespace Renbelix.Client.Doc {
	/// <summary>
	/// Summary description for RenbelixNode.
	/// </summary>
	public partial class RenbelixNode : ENode {
		/// <summary>
		/// Created by DoUpdate from LocalUserInfo and AsymmetricKey; it stays null until a DoUpdate
		/// run succeeds, and Session returns it as it is.
		/// </summary>
		private IUserServlet session = null;

		private ConnectionManager manager;
		private Slurpee slurpee;
		private FileSharing sharing;
		private Discovery discovery;
		private  FileMover mover;
		private Alerts alerts;
		private HealthReporter health;
		/// <summary>
		/// Update hands its calls to this object instead of calling DoUpdate directly; the object
		/// is built in the constructor around DoUpdate.
		/// </summary>
		private Coalescer updateCoalescer;

		public RenbelixNode(ENode parent, ServiceNode service) : base(parent, Resources.GetString("RenbelixNode.Name")) {
			this.IconIndex = Resources.ShellImages.ForSpecial("brick");
			// replace Info images
			Resources.ShellImages.AddSpecial("info", Resources.GetBitmap("BubbleInfo_16_{0}.png"), Resources.GetBitmap("BubbleInfo_16_{0}.png"), "InfoAlert");
			Resources.ShellImages.AddSpecial("warn", Resources.GetBitmap("BubbleWarn_16_{0}.png"), Resources.GetBitmap("BubbleWarn_16_{0}.png"), "WarnAlert");
			Resources.ShellImages.AddSpecial("error", Resources.GetBitmap("BubbleError_16_{0}.png"), Resources.GetBitmap("BubbleError_16_{0}.png"), "ErrAlert");
			Resources.ShellImages.AddSpecial("msg", Resources.GetBitmap("BubbleMail_16_{0}.png"), Resources.GetBitmap("BubbleMail_16_{0}.png"), "MsgAlert");

			// Runs before anything reads the stats: the int, DateTime and TimeSpan getters unbox
			// the bag entry, and they would throw on a missing entry.
			ClearStats();
			this.updateCoalescer = new Coalescer(new V(this.DoUpdate), null, 500, true);

			// Free-disk percentage below which DiskSpaceCritical turns true; it is 10 when the
			// config has no value.
			this.diskRemainingWarningPct = Engine.GetEngine().Config.Get("RenbelixNode.DiskRemainingWarningPercent", 10);						

			this.slurpee = (Slurpee) service.GetServiceEntity("Slurpee");
			this.sharing = (FileSharing) service.GetServiceEntity("FileSharing");
			this.manager = (ConnectionManager) service.GetServiceEntity("ConnectionManager");
			this.discovery = (Discovery) service.GetServiceEntity("Discovery");
			this.mover = (FileMover) service.GetServiceEntity("FileMover");
			this.alerts = (Alerts) service.GetServiceEntity("Alerts");
			this.health = (HealthReporter) service.GetServiceEntity("HealthReporter");

			// Detach later removes these registrations through UnregisterAll(this).
			EventClient ec = RootNode.Of(this).EventClient;
			ec.Register(this.mover, "FileProgress", new RemoteEventHandler(this.mover_FileProgress));
			ec.Register(this.mover, "StatusChange", new RemoteEventHandler(this.mover_StatusChange));
			ec.Register(this.sharing, "NewClient", new RemoteEventHandler(this.sharing_NewClient));
			ec.Register(this.sharing, "NewUser", new RemoteEventHandler(this.sharing_NewUser));
			ec.Register(this.sharing, "NewMapping", new RemoteEventHandler(this.sharing_NewMapping));
			ec.Register(this.sharing, "SyncProgressEvent", new RemoteEventHandler(this.sharing_SyncProgressEvent));
			ec.Register(this.sharing, "ApplianceInfo", new RemoteEventHandler(this.new_ApplianceInfo));
			ec.Register(this.sharing, "ClearAlert", new RemoteEventHandler(this.alerts_ClearAlert));
			ec.Register(this.alerts, "NewAlertInfo", new RemoteEventHandler(this.alerts_NewAlertInfo));
			ec.Register(this.alerts, "NewAlertInfoEx", new RemoteEventHandler(this.alerts_NewAlertInfoEx));
			ec.Register(this.alerts, "ResetAlerts", new RemoteEventHandler(this.alerts_ResetAlerts));

			// Reading Info.Serial needs slurpee, which is why this line comes after the service
			// entities are fetched.
			this["EmailAddress"] = Engine.GetEngine().Config.GetReg(Info.Serial + ".EmailAddress", string.Empty);
			// The initial snapshots go straight into the fields and bypass the property setters.
			// The bag keys KnownClients, LocalUsers and RemoteUsers therefore stay unset until a
			// setter sees a length change.
			this.clients = sharing.KnownClients;
			this.users = sharing.KnownLocalUsers;
			this.remoteUsers = sharing.KnownRemoteUsers;
			// DoUpdate runs once here and creates the session. CheckId then reconciles the stored
			// account state with LocalUserInfo.
			this.DoUpdate();
			this.CheckId();

			// UpdateApplianceInfo loads the device stats and any alerts already present at the
			// service, skipping alerts that already exist as children.
			Invoker.Invoke(new V(this.UpdateApplianceInfo));
		}


		public override void Update() {
			updateCoalescer.Coalesce();
		}

		public override void Detach() {
			EventClient ec = RootNode.Of(this).EventClient;
			if(ec != null) {
				ec.UnregisterAll(this);
			}
		}

		public void Disconnect() {
			manager.Selected = null;
		}

		public void Configure(SlurpeeInfo info) {
			discovery.ConfigureSlurpee(info);
			slurpee.SlurpeeInfo = info;
		}

		#region User management
		/// <summary>
		/// Sets the restore password on the server.
		/// </summary>
		/// <param name="oldPassword">Existing password, if it exists.</param>
		/// <param name="newPassword">New password.</param>
		/// <returns>0 if success</returns>
		public int SetRestorePassword(string oldPassword, string newPassword) {
			// Session is null until DoUpdate has created it.
			return Session.SetRestorePassword(oldPassword, newPassword);
		}
			

		/// <summary>
		/// Registers the email address on the central server, creating an account if necessary, and binding this ServiceAccount.
		/// </summary> 
		/// <param name="address">Email address to bind this ServiceAccount to. Or empty string to unbind.</param>
		/// <param name="resend">Whether to resend activation email when binding.</param>
		public void RegisterEmail(string address, bool resend) {
			// The address goes to config first, so it is stored even if the posting below fails.
			this.EmailAddress = address;
			// A null or empty address unbinds. BindRemote with id 0 makes no server call and only
			// clears the local Email and ServiceAccountID.
			if(address == null || string.Empty.Equals(address)) {
				BindRemote(address, 0);
				this.AccountState = AccountState.NoEmail;
				this.CheckId();
			} else {
				// Check to see if userinfo already archived
				int id = 0;
				// Looks for a remote user with the same address, comparing case-insensitively
				// through ToLower; id stays 0 when no user matches.
				foreach(UserInfo remote in RemoteUsers) {
					if(remote.Email.ToLower() == address.ToLower()) {
						id = Convert.ToInt32(remote.ID);
						break;
					}
				}

				// post it if we need to
				if(id == 0 || resend) {
					// create a UserInfo for this user via Central.
					try {
						this.AccountState = AccountState.Sending;
						health.PostNow();
						CreateRemoteUser(address);
						this.AccountState = AccountState.Sent;
						BindRemote(String.Empty, 0);
					}
					catch(Exception e) {
						Engine.SuspiciousException(e);
						this.AccountState = AccountState.NotSent;
					}
				}
			
				// Set carbon-copy no matter what. Restores binding.
				if(id != 0 && this.BindRemote(address, id)) {
					this.CheckId();
				}
			}
		}
		#endregion

		/// <summary>
		/// Clears an alert at the service.
		/// </summary>
		/// <param name="alert">AlertNode to clear.</param>
		public void ClearAlert(AlertNode alert) {
			this.alerts.ClearAlert(alert.AlertInfo.ID);
		}

		public void ClearAllAlerts() {
			// Children are not removed here. AlertCount is recomputed from the current child list,
			// and the alerts are then saved at the service.
			foreach(ENode child in Children) {
				AlertNode node = (AlertNode) child;
				ClearAlert(node);
			}
			AlertCount = children.Count;
			alerts.SaveAlerts();
		}


		#region drill down methods
		public ClientInfo Client(string clientID) {
			// Linear search on an exact ID match; returns null when nothing matches.
			foreach(ClientInfo info in this.KnownClients) {
				if(info.ID == clientID) 
					return info;
			}
			return null;
		}


		public UserInfo User(string userID) {
			// Local users are searched before remote ones, so a local entry wins when both share
			// an ID. A null ID returns null without any search.
			if(userID != null) {
				foreach(UserInfo info in this.LocalUsers) {
					if(userID == info.ID)
						return info;
				}
				foreach(UserInfo info in this.RemoteUsers) {
					if(userID == info.ID)
						return info;
				}
			}
			return null;
		}

		public string NameForUser(string userID) {
			// Example: a user whose ClientID matches a known client is shown through the
			// RenbelixNode.UserOnClient format with both names. With no matching client, only the
			// user name is returned; with no user, the Generic.Unknown string is returned.
			UserInfo user = User(userID);
			if(user == null) {
				return Resources.GetString("Generic.Unknown");
			} else {
				ClientInfo client = this.Client(user.ClientID);
				if(client == null) {
					return user.Name;
				} else {
					return Resources.Format("RenbelixNode.UserOnClient", user.Name, client.Name);
				}
			}
		}

		public string NameForClient(string clientID) {
			ClientInfo client = this.Client(clientID);
			if(client == null) {
				return Resources.GetString("Generic.Unknown");
			} else {
				return client.Name;
			}
		}
		#endregion

		public bool CanWritePath(string path) {
			return mover.CanWritePath(path);
		}


		#region remote events
		// ---------------------------------------------------------------
		// remote event handlers
		// ---------------------------------------------------------------
		public void new_ApplianceInfo(RemoteEventArgs args) {
			// Events whose first argument is not an ApplianceInfo are ignored.
			ApplianceInfo info = args.Args[0] as ApplianceInfo;
			if(info == null) return;
			NewApplianceInfo(info);
		}


		public void mover_FileProgress(RemoteEventArgs args) {
			// If the argument is not a FileProgressEventArgs, e is null, and the resulting
			// exception goes to UnexpectedException.
			FileMover.FileProgressEventArgs e = args.Args[0] as FileMover.FileProgressEventArgs;
			try {
				// Any operation type other than Upload is shown as Downloading.
				TransferStatus = e.Type == (int) FileOpType.Upload ? TransferStatus.Uploading : TransferStatus.Downloading;
				TransfersPending = e.RemainQueued;
				TransferFileProgress = e.PercentComplete;
				TransferFile = e.Local;
			} catch(Exception exception) {
				Engine.GetEngine().UnexpectedException(exception);
			}
		}

		public void mover_StatusChange(RemoteEventArgs args) {
			bool pending = (bool) args.Args[0];
			try {
				// A status change resets the transfer display to idle, re-reads the queue length
				// from the mover, and then requests a refresh.
				TransferStatus = TransferStatus.Idle;
				TransfersPending = mover.OpsQueued;
				TransferFile = null;
				TransferFileProgress = 0;
				Update();
			} catch(Exception exception) {
				Engine.GetEngine().UnexpectedException(exception);
			}
		}

		public void sharing_NewClient(RemoteEventArgs args) {
			ClientInfo client = args.Args[0] as ClientInfo;
			try {
				// Copies the array and appends the client only when Contains finds no equal entry.
				// The assignment goes through KnownClients, so the bag entry changes along with
				// the length.
				ArrayList clients = new ArrayList(this.KnownClients);
				if(!clients.Contains(client)) {
					clients.Add(client);
					this.KnownClients = (ClientInfo[]) clients.ToArray(typeof(ClientInfo));
				}
			} catch(Exception exception) {
				Engine.GetEngine().UnexpectedException(exception);
			}
		}
		public void sharing_NewUser(RemoteEventArgs args) {
			UserInfo user = args.Args[0] as UserInfo;
			try {
				ArrayList users = new ArrayList(this.LocalUsers);
				if(!users.Contains(user)) {
					users.Add(user);
					this.LocalUsers = (UserInfo[]) users.ToArray(typeof(UserInfo));
				}
			} catch(Exception exception) {
				Engine.GetEngine().UnexpectedException(exception);
			}
		}
		public void sharing_NewMapping(RemoteEventArgs args) {
			UserInfo user = args.Args[0] as UserInfo;
			try {
				Tracer.TraceIf(Tracer.SHARING, "Got NewMapping callback in client, User=", user);
				ArrayList users = new ArrayList(this.RemoteUsers);
				if(!users.Contains(user)) {
					users.Add(user);
					this.RemoteUsers = (UserInfo[]) users.ToArray(typeof(UserInfo));
				}
				// When the mapped user's email is ours and differs from what CheckId last
				// recorded, this binds to that user's service account and posts a WebAccountSetup
				// alert. A failed bind posts nothing.
				if(this.EmailAddress == user.Email) {
					if(this.RegisteredEmail != user.Email || this.RegisteredID != user.ServiceAccountID) {
						if(BindRemote(user.Email, user.ServiceAccountID)) {
							CheckId();
							this.alerts.PostAlert(new AlertInfo("RenbelixNode.WebAccountSetup", user.Email));
						}
					}
				}
			} catch(Exception exception) {
				Engine.GetEngine().UnexpectedException(exception);
			}
		}
		public void sharing_SyncProgressEvent(RemoteEventArgs args) {
			try {
				UnSynchCount = sharing.UnSynchCount;
				LastSynchTime = sharing.LastSynchTime;
			} catch(Exception exception) {
				Engine.GetEngine().UnexpectedException(exception);
			}
		}

		public void alerts_NewAlertInfoEx(RemoteEventArgs args) {
			AlertInfo[] infos = args.Args[0] as AlertInfo[];
			// Each info goes through NewAlertInfo, which catches its own exceptions.
			foreach(AlertInfo info in infos) {
				NewAlertInfo(info);
			}
		}
		public void alerts_ResetAlerts(RemoteEventArgs args) {
			this.ResetChildren();
		}
		public void alerts_NewAlertInfo(RemoteEventArgs args) {
			AlertInfo info = args.Args[0] as AlertInfo;
			NewAlertInfo(info);
		}
		public void alerts_ClearAlert(RemoteEventArgs args) {
			AlertInfo info = args.Args[0] as AlertInfo;
			try {
				// ClearAlert reads only alert.AlertInfo.ID, so a new AlertNode wrapping the info
				// is enough to carry the ID to the service.
				ClearAlert(new AlertNode(this, info));
				AlertCount = children.Count;
			} catch(Exception exception) {
				Engine.GetEngine().UnexpectedException(exception);
			}
		}
		#endregion remote events

		#region properties
		/// <summary>
		/// User session to Renbelix Service.
		/// </summary>
		public override IUserServlet Session {
			get {
				return this.session;
			}
		}

		/// <summary>
		/// Human-readable service name.
		/// </summary>
		public string RenbelixName {
			get { return this["RenbelixName"] as string; }
			set { this["RenbelixName"] = value; }
		}



		/// <summary>
		/// Email Account State.
		/// </summary>
		public AccountState AccountState {
			get {
				// Loaded from config on first read and then cached in the bag; a missing config
				// entry gives NoEmail. Enum.Parse throws if the stored text is not an AccountState
				// name.
				if(this["AccountState"] == null) {
					this["AccountState"] = (AccountState) Enum.Parse(
						typeof(AccountState),
						Engine.GetEngine().Config.GetReg(Info.Serial + ".AccountState", "NoEmail"));
				}
				return (AccountState) this["AccountState"];
			}
			set {
				// Written to config before the bag, so the value survives a restart.
				Engine.GetEngine().Config.SetReg(Info.Serial + ".AccountState", value.ToString());
				this["AccountState"] = value;
			}
		}

		/// <summary>
		/// Our email address, used to bind Archived data to our Central account.
		/// </summary>
		public string EmailAddress {
			get {
				// Not cached: every read goes to config.
				return Engine.GetEngine().Config.GetReg(Info.Serial + ".EmailAddress", string.Empty);
			}
			set {
				Engine.GetEngine().Config.SetReg(Info.Serial + ".EmailAddress", value);
			}
		}

		/// <summary>
		/// Email address this account is registered to in the Central server.
		/// </summary>
		public string RegisteredEmail {
			get {
				// Returns an empty string rather than null until a value has been set.
				if(this["RegisteredEmail"] == null) {
					return String.Empty;
				} else {
					return this["RegisteredEmail"] as String;
				}
			}
			set {
				this["RegisteredEmail"] = value;
			}
		}
		/// <summary>
		/// ID this account is registered to in the Central server.
		/// </summary>
		public int RegisteredID {
			get {
				if(this["RegisteredID"] == null) {
					return 0;
				} else {
					return (int) this["RegisteredID"];
				}
			}
			set {
				this["RegisteredID"] = value;
			}
		}

		/// <summary>
		/// EmailOptions for Email registration.
		/// </summary>
		public string[] EmailOptions {
			get {
				// One entry per remote user, in RemoteUsers order; duplicate addresses are kept.
				ArrayList a = new ArrayList(RemoteUsers.Length);
				foreach(UserInfo user in RemoteUsers) {
					a.Add(user.Email);
				}
				return (string[]) a.ToArray(typeof(string));
			}
		}

		/// <summary>
		/// SlurpeeInfo for this service.
		/// </summary>
		public SlurpeeInfo Info {
			get { return this.slurpee.SlurpeeInfo; }
		}

		private ClientInfo[] clients;
		private UserInfo[] users;
		private UserInfo[] remoteUsers;

		/// <summary>
		/// Clients known to this service, cached and updated.
		/// </summary>
		public ClientInfo[] KnownClients {
			get {
				return this.clients;
			}
			set {
				// The property bag is given the incoming array, and only when the length changes
				// or there was none before, which is what marks the property as changed. An
				// equal-length replacement changes the field but leaves the bag alone.
				if(this.clients == null || value.Length != this.clients.Length) {
					this["KnownClients"] = value;
				}
				this.clients = value;
			}
		}

		/// <summary>
		/// UserInfos known (local) to this service, cached and updated.
		/// </summary>
		public UserInfo[] LocalUsers {
			get {
				return this.users;
			}
			set {
				if(this.users == null || value.Length != this.users.Length) {
					this["LocalUsers"] = value;
				}
				this.users = value;
			}
		}
		/// <summary>
		/// UserInfos known (remote) to this service, cached and updated.
		/// </summary>
		public UserInfo[] RemoteUsers {
			get {
				return this.remoteUsers;
			}
			set {
				if(this.remoteUsers == null || value.Length != this.remoteUsers.Length) {
					this["RemoteUsers"] = value;
				}
				this.remoteUsers = value;
			}
		}

		/// <summary>
		/// Machine specific securely stored keypair, stored in HKLM if possible for Service and HKCU for client.
		/// </summary>
		private KeyPair AsymmetricKey {
			get {
				// A new pair is generated and stored only when either stored half is missing.
				// pair.First is saved as InternalKey and pair.Second as PublicKey, both in Base64,
				// so later reads rebuild the same pair.
				string k = Engine.GetEngine().Config.GetReg(Info.Serial + ".InternalKey", null);
				string p = Engine.GetEngine().Config.GetReg(Info.Serial + ".PublicKey", null);
				KeyPair pair = null;
				if(k == null || p == null) {
					pair = KeyUtil.GetRSAKeyPair();
					Engine.GetEngine().Config.SetReg(Info.Serial + ".InternalKey", Convert.ToBase64String(pair.First));
					Engine.GetEngine().Config.SetReg(Info.Serial + ".PublicKey", Convert.ToBase64String(pair.Second));
				} else {
					pair = new KeyPair(Convert.FromBase64String(k), Convert.FromBase64String(p));
				}
				return pair;
			}
		}

		/// <summary>
		/// Our local user ID.
		/// </summary>
		public string LocalUserID {
			get {
				// Returns null when no identity has been stored yet.
				return Engine.GetEngine().Config.GetReg(Info.Serial + ".Identity", null);
			}
			set {
				Engine.GetEngine().Config.SetReg(Info.Serial + ".Identity", value);
			}
		}

		public UserInfo LocalUserInfo {
			get {
				// Resolution order: the cached bag entry, then a known user with LocalUserID, then
				// a new UserInfo. When no ID is stored, the new info's own ID is saved as
				// LocalUserID, so a first run with empty config creates and persists an identity.
				UserInfo user = this["LocalUserInfo"] as UserInfo;
				if(user == null) {
					user = this.User(LocalUserID);
					if(user == null) {
						if(LocalUserID == null) {
							user = new UserInfo();
							LocalUserID = user.ID;
						} else {
							user = new UserInfo(LocalUserID);
						}
						user.Email = this.EmailAddress;
						user.Name = Environment.UserName;
						user.ClientID = this.slurpee.ClientId;
					}
					KeyPair k = AsymmetricKey;
					// PublicKey is set from the key pair every time the value is resolved,
					// including for users found in the lists.
					user.PublicKey = Convert.ToBase64String(k.Second);
					this["LocalUserInfo"] = user;
				}
				return this["LocalUserInfo"] as UserInfo;
			}
		}

		public string LocalClientID {
			get {
				return LocalUserInfo.ClientID;
			}
		}

		private double diskRemainingWarningPct;

		/// <summary>
		/// Whether we've crossed the critical warning threshold.
		/// </summary>
		public bool DiskSpaceCritical {
			get {
				// Example: with the default threshold of 10, DiskUsed 950 and DiskFree 50 give 5%
				// available, so this returns true. With both values 0, 100% is available, so it
				// returns false.
				return this.DiskPercentAvailable!=double.NaN && this.DiskPercentAvailable < this.diskRemainingWarningPct;
			}
		}

		/// <summary>
		/// Percent of resource used.
		/// </summary>
		public double DiskPercentUsed {
			get {
				// With no disk figures (both 0, as after ClearStats), used is reported as 0%,
				// which avoids dividing by zero. For example, 300 used and 700 free give 30.0.
				if(DiskUsed == 0 && DiskFree == 0) return 0.0d;
				return (DiskUsed * 100.0d)/((double) (DiskUsed + DiskFree));
			}
		}

		public double DiskPercentAvailable {
			get {
				return 100.0d - DiskPercentUsed;
			}
		}

		/// <summary>
		/// Service Status (starting, synching, idle, disk full, failed)
		/// </summary>
		public string ServiceCode {
			get { return this["ServiceCode"] as string; }
			// A null value is stored as ServiceUnknown, so the bag entry never holds null.
			set { this["ServiceCode"] = value == null ? "ServiceUnknown" : value; }
		}

		/// <summary>
		/// Disk Used in MB.
		/// </summary>
		public int DiskUsed {
			get { return (int) this["DiskUsed"]; }
			set { this["DiskUsed"] = value; }
		}
		/// <summary>
		/// Disk Free in MB.
		/// </summary>
		public int DiskFree {
			get { return (int) this["DiskFree"]; }
			set { this["DiskFree"] = value; }
		}

		/// <summary>
		/// Files on local machine.
		/// </summary>
		public int NumFiles {
			get { return (int) this["NumFiles"]; }
			set { this["NumFiles"] = value; }
		}

		/// <summary>
		/// Number of registered clients.
		/// </summary>
		public int NumClients {
			get { return (int) this["NumClients"]; }
			set { this["NumClients"] = value; }
		}

		/// <summary>
		/// Number of unsynched files.
		/// </summary>
		public int UnSynchCount {
			get { return (int) this["UnSynchCount"]; }
			set { this["UnSynchCount"] = value; }
		}

		/// <summary>
		/// Last time we were synched.
		/// </summary>
		public DateTime LastSynchTime {
			get { return (DateTime) this["LastSynchTime"]; }
			set { this["LastSynchTime"] = value; }
		}

		/// <summary>
		/// Synch time remaining (estimate).
		/// </summary>
		public TimeSpan SynchTimeEstimate {
			get { return (TimeSpan) this["SynchTimeEstimate"]; }
			set { this["SynchTimeEstimate"] = value; }
		}

		/// <summary>
		/// Number of alerts.
		/// </summary>
		public int AlertCount {
			get {
				return (int) this["AlertCount"];
			}
			set {
				this["AlertCount"] = value;
			}
		}
		/// <summary>
		/// Load average.
		/// </summary>
		public int LoadAverage {
			get { return (int) this["LoadAverage"]; }
			set { this["LoadAverage"] = value; }
		}    
		/// <summary>
		/// Transfer status.
		/// </summary>
		public TransferStatus TransferStatus {
			get { return (TransferStatus) this["TransferStatus"]; }
			set { this["TransferStatus"] = value; }
		}
		public int TransfersPending {
			get { return (int) this["TransfersPending"]; }
			set { this["TransfersPending"] = value; }
		}
		public string TransferFile {
			get { return this["TransferFile"] as string; }
			set { this["TransferFile"] = value; }
		}
		public int TransferFileProgress {
			get { return (int) this["TransferFileProgress"]; }
			set { this["TransferFileProgress"] = value; }
		}
		#endregion


		private void DoUpdate() {
			try {
				// The session is created on the first run and reused afterwards. If creation
				// throws, the catch reports it and the next run tries again.
				if(session == null) {
					session = slurpee.CreateUserSession(LocalUserInfo, AsymmetricKey);
				}

				// Stats are refreshed only while the slurpee reports UP; any other status clears
				// them. The FailedUploadMov flag posts a DiskFull alert once and is then reset, so
				// the next update does not post it again.
				if(slurpee.Status==SlurpeeStatus.UP) {
					if(mover.FailedUploadMov) {
						RootNode.Of(this).PostAlert("RenbelixNode.DiskFull");
						mover.FailedUploadMov = false;
					}
					this.UnSynchCount = sharing.UnSynchCount;
					this.LastSynchTime = sharing.LastSynchTime;
					this.RenbelixName = slurpee.SlurpeeInfo.HumanName;
				} else {
					ClearStats();
				}

				// Runs whatever the status, keeping AlertCount equal to the child count.
				this.AlertCount = this.children.Count;
			} catch(Exception exception) {
				Engine.GetEngine().UnexpectedException(exception);
			}
		}

		private void UpdateApplianceInfo() {
			try {
				NewApplianceInfo(slurpee.GetApplianceInfo());
				// Only alerts not already present as children are added, so replaying the current
				// alerts does not create duplicate nodes.
				foreach(AlertInfo info in alerts.CurrentAlerts) {
					if(FindChild(info.ID) == null) {
						NewAlertInfo(info);
					}
				}
			} catch(Exception e) {
				Engine.GetEngine().UnexpectedException(e);
			}
		}

		private void ClearStats() {
			// OnBeginUpdate and OnEndUpdate bracket the batch of resets. ServiceCode is set after
			// the bracket, and passing null stores ServiceUnknown.
			this.OnBeginUpdate();
			this.TransferStatus = TransferStatus.Idle;
			this.TransfersPending = 0;
			this.TransferFileProgress = 0;
			this.TransferFile = null;
			this.DiskUsed = 0;
			this.DiskFree = 0;
			this.NumFiles = 0;
			this.NumClients = 0;
			this.UnSynchCount = 0;
			this.LastSynchTime = DateTime.MinValue;
			this.SynchTimeEstimate = TimeSpan.MinValue;
			this.OnEndUpdate();
			this.ServiceCode = null;
		}

		/// <summary>
		/// Check if we registered the email address + ServiceAccount, register if not.
		/// </summary>
		private void CheckId() {
			// Copies LocalUserInfo's email and account ID into RegisteredEmail and RegisteredID,
			// then reconciles AccountState. Confirmed without both values drops back to Sending
			// and posts the user again. Any other state with a nonzero ID becomes Confirmed and
			// adopts the registered email.
			UserInfo info = LocalUserInfo;
			RegisteredEmail = info.Email;
			RegisteredID = info.ServiceAccountID;
			if(AccountState == AccountState.Confirmed) {
				// Sanity check: AccountState says Confirmed, but we aren't. :(
				if(RegisteredEmail == String.Empty || RegisteredID == 0) {
					// reset account state.
					AccountState = AccountState.Sending;
					CreateRemoteUser(RegisteredEmail);
				}
			} else {
				if(RegisteredID != 0) {
					this.EmailAddress = RegisteredEmail;
					this.AccountState = AccountState.Confirmed;
				}
			}
		}

		/// <summary>
		/// Bind info to Central, tell Central to CarbonCopy.
		/// </summary>
		/// <param name="email">Email address of new user.</param>
		/// <param name="id">AcountID of UserInfo to be bound to.</param>
		/// <returns>True if bound.</returns>
		private bool BindRemote(string email, int id) {
			// Posts a copy marked Update that carries the new email and id. The server is
			// contacted only for a nonzero id, and a failure returns false without touching the
			// local info. For id 0, only the local info changes.
			UserInfo info = new UserInfo(this.LocalUserInfo);
			info.Action = InfoAction.Update;
			info.ServiceAccountID = id;
			info.Email = email;

			if(id != 0) {
				try {
					// Post to central, should get same result as create.
					this.Session.SetUserInfo(info);
				}catch {
					return false;
				}
			}

			// LocalUserInfo returns the cached bag entry, so both assignments change the same
			// object.
			this.LocalUserInfo.Email = email;
			this.LocalUserInfo.ServiceAccountID = id;

			return true;
		}


		/// <summary>
		/// Handle AlertInfo events.
		/// </summary>
		/// <param name="info"></param>
		private void NewAlertInfo(AlertInfo info){
			try {
				// Remove drops a matching child if one exists. New and Update either refresh an
				// existing child in place or add one: the FileSharing.ProblemFiles ID gets a
				// ProblemFilesNode, and every other ID gets an AlertNode. Other actions change
				// nothing except the recount.
				switch(info.Action) {
					case InfoAction.Remove: {
						// see if we have this one.
						AlertNode node = (AlertNode) FindChild(info.ID);
						if(node != null) {
							RemoveChild(node);
						}
						break;
					}
					case InfoAction.New:
					case InfoAction.Update: {
						// see if we have this one.
						AlertNode node = (AlertNode) FindChild(info.ID);
						if(node != null) {
							node.AlertInfo = info;
						} else if(info.ID == "FileSharing.ProblemFiles") {
							AddChild(new ProblemFilesNode(this, info));
						} else {
							node = new AlertNode(this, info);
							this.AddChild(node);
							// Play is called with 30000 only for balloon alert classes whose ID is
							// not suppressed and which the alerts node has not shown yet.
							if(node.AlertClass.IsBalloon && !node.AlertClass.IsIDSuppressed && !RootNode.Of(this).AlertsNode.AlertShown(info)) {
								node.Play(30000);
							}
						}
						break;
					}
				}
				AlertCount = children.Count;
			} catch(Exception e) {
				Engine.GetEngine().UnexpectedException(new ApplicationException("Exception posting alert, alert="+Tracer.ToString(info), e));
			}
		}

		/// <summary>
		/// Handles the appliance info for an entire device.
		/// </summary>
		private void NewApplianceInfo(ApplianceInfo info) {
			try {
				ServiceCode = info.ServiceState;

				// The previous free space and critical state are captured before the new values
				// are stored, so the transitions below can be detected.
				int old_df = this.DiskFree;
				bool was_critical = this.DiskSpaceCritical;

				DiskUsed = info.DiskUsed;
				DiskFree = info.DiskFree;
				NumFiles = info.NumFiles;
				NumClients = info.NumClients;
				// A failure while reading the load average stores 0 and does not abort the rest of
				// the update.
				try {
					LoadAverage = info.LoadAverage;
				} catch(Exception e) {
					LoadAverage = 0;
					Engine.SuspiciousException(e);
				}

				// notify on disk full
				if(this.DiskFree==0 && old_df>0) {
					RootNode.Of(this).PostAlert("RenbelixNode.DiskFull");
				}

				// The low-space alert is asserted or released only when the critical state flips.
				// The assert passes the percent available and DiskFree divided by 1024.
				if(this.DiskSpaceCritical!=was_critical) {
					Tracer.FormatIf(Tracer.GUI, "Renbelix disk space critical state has changed from {0} to {1}, setting alert status", was_critical, DiskSpaceCritical);
					if(DiskSpaceCritical) {
						RootNode.Of(this).AlertsNode.AssertAlert("RenbelixNode.DiskSpaceLow", this.DiskPercentAvailable, (double) (this.DiskFree / 1024.0d));
					} else {
						RootNode.Of(this).ReleaseAlert("RenbelixNode.DiskSpaceLow");
					}
				}
			} catch(Exception e) {
				Engine.GetEngine().UnexpectedException(e);
			}
		}

		private delegate void UserCreateDelegate(UserInfo info);
	}
}
