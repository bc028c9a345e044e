using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;

using Renbelix.Core.Eventing;
using Renbelix.Core.XmlRpc;
using Renbelix.Protocol;
using Renbelix.Util;
using Renbelix.Util.Crypto;

namespace Renbelix.Core.Server
{
	/// <summary> Slurpee class describes a physical Renbelix appliance ("slurpee" in our
	/// parlance).
	/// </summary>
    public class Slurpee:Entity, IConfigServlet
    {
        public const string ProtocolVersion = "2.1";
        public static readonly string[] SupportedProtocols = new string[] { ProtocolVersion };
        public const string ApplianceServlet = "Appliance";

		#region Members

		#region Events
        public event RemoteEventHandler StatusChange;
        public event RemoteEventHandler StartProgress;
        #endregion Events

        private DateTime lastConnected = DateTime.MaxValue;
        private ArrayList _knownClients = new ArrayList(1);
        private ArrayList _knownLocalUsers = new ArrayList(1);
        private ArrayList _knownRemoteUsers = new ArrayList(1);
        private SlurpeeInfo info = null;
        private SlurpeeStatus slurpeeStatus = SlurpeeStatus.Idle;
        private System.Exception lastError = null;
        private object lockSlurpee = new object();

        // protocol negotiation related
        private string session = null;

        private PCSession client = null;
        private object clientLock = new object();

        private IValidator validator = null;

        private ISharingClient handler = null;
        private Hashtable allUserSessions = null;
        private object allUserSessionsLock = new object();
        private bool _OneMinuteTimeout = false;
		#endregion Members


		#region Constructor
		public Slurpee(Engine engine) : base(engine)
		{
			allUserSessions = new Hashtable();

            slurpeeStatus = SlurpeeStatus.Idle;
            Export();
        }
		#endregion Constructor


		#region Methods


		/// <summary> String override</summary>
		public override string ToString()
        {
            return "Slurpee["+ServerAddress+"]";
        }


		/// <summary>
		/// Stop the module.
		/// </summary>
		public override void Stop()
        {
            lock(this)
            {
                base.Stop();
                // Disconnect drops the PCSession, so it is stopped first.
                if(Client!=null)
                {
                    Client.Stop();
                }
                Disconnect();
            }
        }


		/// <summary> Clients we know about.</summary>
		public ArrayList ListClients()
        {
            XmlRpcRequest request = new XmlRpcRequest("config.listClients");
            XmlRpcResponse response = PostRequest(request, false, true,
				Tracer.PROTOCOL_CONFIG);
            if (response == null || response.ReturnValue == null)
            {
                throw new ProtocolViolationException(
					"Null response from IConfigServlet#ListClients");
            }
            ArrayList clients = new ArrayList();
            foreach (Hashtable h in (ArrayList)response.ReturnValue)
            {
                clients.Add(new ClientInfo(h));
            }
            return clients;
        }


		/// <summary> Users we know about.</summary>
		public ArrayList ListLocalUsers()
        {
            XmlRpcRequest request = new XmlRpcRequest("config.listLocalUsers");
            XmlRpcResponse response = PostRequest(request, false, true,
				Tracer.PROTOCOL_CONFIG);
            if (response == null || response.ReturnValue == null)
            {
                throw new ProtocolViolationException(
					"Null response from IConfigServlet#ListLocalUsers");
            }
            ArrayList users = new ArrayList();
            foreach (Hashtable h in (ArrayList)response.ReturnValue)
            {
                users.Add(new UserInfo(h));
            }
            return users;
        }


		/// <summary> Users we know about.</summary>
		public ArrayList ListRemoteUsers()
        {
            XmlRpcRequest request = new XmlRpcRequest("config.listRemoteUsers");
            XmlRpcResponse response =
				PostRequest(request, false, true, Tracer.PROTOCOL_CONFIG);
            if (response == null || response.ReturnValue == null)
            {
                throw new ProtocolViolationException(
					"Null response from IConfigServlet#ListRemoteUsers");
            }
            ArrayList users = new ArrayList();
            foreach (Hashtable h in (ArrayList)response.ReturnValue)
            {
                string id = Convert.ToString((Int32)h["guid"]);
                UserInfo info = new UserInfo(id);
                info.Email = h["email"] as string;
                users.Add(info);
            }
            return users;
        }


		/// <summary> Every new ID needs a license key, which we can ask
		/// for once we're in communication with the slurpee.
		/// </summary>
		public string GetSession()
        {
            XmlRpcRequest request = new XmlRpcRequest("login.getSession");
            if (OneMinuteTimeout == true)
                request.Hurry = true;
            // The session field holds the target URI until login.getSession answers, so
            // PostRequest posts this first request to the root portal.
            session = this.ServerUri; // initial session is the root portal
            XmlRpcResponse response = 
                PostRequest(request, false, 
						true, Tracer.PROTOCOL_CONFIG);

            // Any non-string or missing return leaves session null, which Connect treats as a
            // failed connection.
            this.session = response == null ? null : response.ReturnValue as string;
            return session;
        }


		/// <summary> This is used by the ConfigManager to create a new
		/// client.
		/// </summary>
		public void ClientCreate(ClientInfo info)
        {
            XmlRpcRequest request =
                new XmlRpcRequest("config.clientCreate");
            request.AddParam(info.ID);
            request.AddParam((Hashtable)info);
            PostRequest(request, false, true, Tracer.PROTOCOL_CONFIG);
        }


		/// <summary> Lists the protocol versions the appliance supports.</summary>
		public ArrayList ListProtocolVersions()
        {
            XmlRpcRequest request =
				new XmlRpcRequest("config.listProtocolVersions");
            XmlRpcResponse response =
				PostRequest(request, false, true, Tracer.PROTOCOL_CONFIG);
            return (ArrayList)response.ReturnValue;
        }


		/// <summary> User info.</summary>
		public UserInfo GetUserInfo(string userId)
        {
            XmlRpcRequest request =
				new XmlRpcRequest("config.getUserInfo", /* encrypt arguments */ true);
            request.AddParam(userId);
            XmlRpcResponse response =
				PostRequest(request, Tracer.PROTOCOL_CONFIG);
            if (response == null || response.ReturnValue == null)
            {
                return null;
            }
            return new UserInfo((Hashtable)response.ReturnValue);
        }


		/// <summary> Client info.</summary>
		public ClientInfo GetClientInfo(string clientId)
        {
            XmlRpcRequest request =
				new XmlRpcRequest("config.getClientInfo", /* encrypt arguments */ true);
            request.AddParam(clientId);
            XmlRpcResponse response =
				PostRequest(request, Tracer.PROTOCOL_CONFIG);
            if (response == null || response.ReturnValue == null)
            {
                return null;
            }
            return new ClientInfo((Hashtable)response.ReturnValue);
        }


		/// <summary> Appliance info.</summary>
		public ApplianceInfo GetApplianceInfo()
        {
            XmlRpcRequest request = new XmlRpcRequest("config.getApplianceInfo", /* encrypt arguments */ true);
            XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_CONFIG);
            if (response == null || response.ReturnValue == null)
            {
                return null;
            }
            return new ApplianceInfo((Hashtable)response.ReturnValue);
        }


		/// <summary>
		/// Validate the given string with the given hash using our cryptographic
		/// validation.
		/// </summary>
		public bool ValidateText(string text, string hash)
        {
            if(validator==null) return false;
            try
            {
                return hash.Equals(validator.ComputeHash(
					System.Text.Encoding.UTF8.GetBytes(text)));
            }
            catch(Exception x)
            {
                Engine.SuspiciousException(x);
                return false;
            }
        }


        /// <summary>
        /// PostRequest is called by the ConfigServlet and LoginServlet
        /// instances to send a request to the appliance, and obtain a
        /// response.  Requests should take no more than 60 seconds to
        /// complete (or be broken into a series of subrequests for
        /// progress indication).  PostRequest will catch HTTP exceptions
        /// and XmlRpcExceptions, which should be the only exceptions
        /// thrown by this method.
        /// </summary>
        /// <remarks>
        /// PostRequest used to throw a bunch of poorly organized exceptions, here is the
        /// running list:
        /// 
        /// System.Net.WebException          - inner Exception may be WebException or ArgumentException
        ///                                    should catch this exception
        ///                                    sometimes is thrown along with a web page that contains
        ///                                    the exception - possibly contains additional information
        ///                                    as in "A connection attempt failed because the
        ///                                    connected party did not properly respond after a
        ///                                    period of time, or established connection failed because
        ///                                    connected host has failed to respond"
        /// System.IO.IOException            - underlying connection dropped (killing instream)
        /// System.Net.ProtocolViolationException - 407 - must authenticate with the proxy
        ///                             wrapped inside XmlRpcException - raised internally by Slurpee
        /// System.Net.ProtocolViolationException - wrapped inside XmlRpcException - raised
        ///                             internally by ConfigManger and FileRevisions
        /// System.ApplicationException       - 418 - security reject - sever doesn't like
        ///                             validator information.  HMAC/Session doesn't
        ///                             match.
        /// System.ApplicationException      - software version or issue rejected at server
        ///                             wrapped inside XmlRpcException - raised internally by
        ///                             Slurpee in PostRequest.
        ///                             
        /// </remarks>
        public XmlRpcResponse PostRequest(XmlRpcRequest request, bool traceFlag)
        {
            return PostRequest(request, true, true, traceFlag);
        }


		/// <summary> Posts the request to the appliance, optionally requiring a connection and disconnecting on error.</summary>
		public XmlRpcResponse PostRequest(XmlRpcRequest request,
			bool connectRequired, bool disconnectOnError, bool traceFlag)
		{
			// All traffic to the appliance is serialized on lockSlurpee, so a slow request blocks
			// every other caller, including Connect and Disconnect.
			object syncObj = lockSlurpee;
			Exception ex = null;
			int start;
			int end;
			XmlRpcResponse response = null;

			lock (syncObj)
			{
				start = Environment.TickCount;
				try
				{
					// Connect passes connectRequired false for its setup calls because status is
					// still Connecting and the session may not exist yet.
					if (connectRequired &&
						(Status != SlurpeeStatus.Connected || session == null))
					{
						throw new SlurpeeNotConnectedException();
					}
					ValidateRequest(request);
					response = request.Post(this.session);
				}
				catch (XmlRpcException e)
				{
					// A reply mentioning "nset client" forces a disconnect, since the appliance no
					// longer accepts this client.
					HandleException(e, request, e.Message.IndexOf("nset client") > 0);
				}
				catch (WebException x)
				{
					ex = x;
					// A closed underlying connection always disconnects, whatever
					// disconnectOnError says; HandleException may throw here, skipping the tracing
					// below.
					if (x.Message.IndexOf("underlying connection was closed") > 0)
					{
						HandleException(ex, request, true);
					}
					// only if we are tracing connections, print to the trace file
					if (Tracer.CONNECTION &&
						x.Response != null &&
						x.Response.GetResponseStream() != null)
					{
						StreamReader sr =
							new StreamReader(x.Response.GetResponseStream());
						try
						{
							Tracer.Trace("Response: ", sr.ReadToEnd());
						}
						finally
						{
							sr.Close();
						}
					}
					// The error response is closed so its connection is released back to the pool.
					if (x.Response != null)
					{
						x.Response.Close();
					}

					HandleException(x, request, disconnectOnError);
				}
				catch (SlurpeeNotConnectedException e)
				{
					ex = e;
					HandleException(ex, request, true);
				}
				catch (Exception x)
				{
					ex = x;
					HandleException(ex, request, true);
				}
				finally
				{
					// TickCount wraps after about 24.9 days of uptime, so the elapsed time can
					// come out negative across the wrap.
					end = Environment.TickCount;
					Tracer.FormatIf(Tracer.PROFILING & traceFlag,
						"PostRequest {0} start @ {1} end @ {2} et={3} ms",
						request.MethodName, start, end, end - start);
					Tracer.FormatIf(traceFlag,
						"==> {0} ARGS={1}\nRETURN={2}",
						request.MethodName, request.Parameters,
						(response == null ? "<none>" : response.ReturnValue));
					// The request is disposed even when posting fails, so a request object can be
					// posted only once.
					request.Dispose();
				}
				// A null response reaches callers only when HandleException returned without
				// throwing, which happens when the slurpee is not connected.
				Tracer.TraceIf(Tracer.CONNECTION && response == null,
					"Returning null XmlRpcResponse from slurpee.");
			}

			return response;
		}


        /// <summary>
        /// Connects to an appliance: obtains a session, checks the protocol version,
        /// reads the known clients and users and creates the session for this computer.
        /// </summary>
        /// <param name="info">SlurpeeInfo structure containing serial number and IP address</param>
        public void Connect(SlurpeeInfo info)
        {
            // The license check runs before anything else, so an unlicensed appliance never
            // changes the status or the stored address.
            if (NeedsKey(info))
            {
                throw new ApplicationException("No license key for given slurpee");
            }

            try
            {
                // Disconnect takes lockSlurpee itself, so it is called before this method takes
                // the lock rather than inside it.
                if (Status != SlurpeeStatus.Idle)
                {
                    // Disconnect the Slurpee first.
                    Disconnect();
                }

                lock (lockSlurpee)
                {
                    // Another thread may have finished connecting between the Disconnect above and
                    // taking the lock.
                    if (IsConnected)
                    {
                        return;
                    }

                    Tracer.FormatIf(Tracer.CONNECTION,
                        "slurpee.Connect, Server={0}, Address={1}",
						info.HumanName, info.AddressString);

                    // Sessions tied to the previous appliance are dropped before SlurpeeInfo
                    // changes the address and serial.
                    EndAllSessions();

                    // Setting SlurpeeInfo rebuilds the HMAC validator and throws if no license key
                    // is stored for this serial.
                    SlurpeeInfo = info;
                    SetStatus(SlurpeeStatus.Connecting);

                    OnStartProgress(0);
                    GetSession();
                    // A missing session ends the attempt as ConnectError without going through the
                    // outer catch.
                    if (session == null)
                    {
                        ApplicationException x = new ApplicationException(
							"Could not obtain session from appliance");
                        lastError = x;
                        SetStatus(SlurpeeStatus.ConnectError);
                        Engine.BenignException(x);
                        return;
                    }

                    OnStartProgress(15);
                    // VersionCheck throws on a mismatch or bad license key; the outer catch then
                    // records the error and sets ConnectError.
                    VersionCheck();

                    OnStartProgress(20);
                    this.KnownClients = ListClients();
                    this.KnownLocalUsers = ListLocalUsers();
                    this.KnownRemoteUsers = ListRemoteUsers();

                    // Progress from 25 to 100 is handed to client creation and the PCSession
                    // start.
                    CreateClient(25, 100);

                    SetStatus(SlurpeeStatus.Connected);
                }
            }
            catch (Exception x)
            {
                Engine.UnexpectedException(x);
                lastError = x;
                SetStatus(SlurpeeStatus.ConnectError);
            }
        }


        /// <summary> Disconnect the slurpee.</summary>
        public void Disconnect()
        {
            lock (lockSlurpee)
            {
                Tracer.TraceIf(Tracer.CONNECTION,
					"Slurpee.Disconnect, disconnecting...");
                SetStatus(SlurpeeStatus.Idle);
                EndAllSessions(); 
            }
        }

        /// <summary>
        /// When was this slurpee last connected, returns MaxValue
        /// for slurpees that are not connected.
        /// </summary>
        public DateTime LastConnected
        {
            get { return lastConnected;  }
            set { lastConnected = value; }
        }

        /// <summary> This is used to keep track of the state of this slurpee and connection to it, this will raise status events and the like.</summary>
        private void SetStatus(SlurpeeStatus status)
        {
            // Events fire only on a real change, but lastConnected is refreshed on every call, so
            // setting Connected again moves the timestamp forward.
            if (status != slurpeeStatus)
            {
                Tracer.TraceIf(Tracer.CONNECTION,
					"Slurpee.Status->", status);
                slurpeeStatus = status;
                OnStatusChange(status);
            }
            if (status == SlurpeeStatus.Connected)
            {
                lastConnected = DateTime.Now;
            }
            else
            {
                lastConnected = DateTime.MaxValue;
            }
        }


		/// <summary> This is a callback mechanism for anyone who wants to monitor the status of this particular appliance.</summary>
		protected void OnStatusChange(SlurpeeStatus newStatus)
        {
            if (StatusChange != null)
                StatusChange(new RemoteEventArgs(this, "StatusChange", newStatus));
        }


		/// <summary>
		/// Raises StartProgress event (which has a % complete).
		/// </summary>
		internal void OnStartProgress(int percent)
        {
            if (StartProgress != null)
                StartProgress(new RemoteEventArgs(this, "StartProgress", percent));
        }


        /// <summary>
        /// Stamps every request with the appliance serial and our validator
        /// unless the request already carries them.
        /// </summary>
        private void ValidateRequest(XmlRpcRequest request)
        {
            // Requests that already carry an ID or validator keep them, so callers can sign with
            // other credentials.
            if(request.ID==null) request.ID = info.Serial;
            if(request.Validator==null) request.Validator = validator;
        }

        /// <summary>
        /// Reuses this computer's entry from KnownClients when present; otherwise builds a new one
        /// and sets isNew so the caller registers it.
        /// </summary>
        private ClientInfo LocalClientInfo(ref bool isNew)
        {
            ClientInfo info = GetClient(ClientId);

            if (info == null)
            {
                // A missing ClientId is generated once and persisted, so later connections reuse
                // the same identity.
                if (ClientId == null)
                {
                    info = new ClientInfo();
                    ClientId = info.ID;
                }
                else info = new ClientInfo(ClientId);
                info.Name = Environment.MachineName;
                info.ProtocolVersion = ProtocolVersion;
                info.Platform = "windows.net";
                info.Timezone = GenUtil.GetLocalGmtOffsetString();
                isNew = true;
            }

            // The public key is refreshed on every connect, even for a client the appliance
            // already knows.
            KeyPair pair = AsymmetricKey;
            info.PublicKey = Convert.ToBase64String((byte[])pair.Second);
            return info;
        }

        /// <summary> Create a client object for this computer to the remote appliance.</summary>
        private void CreateClient(int progressStart, int progressEnd)
        {
            // Splits the range into six steps; with 25 and 100 the delta is 75 / 6 = 12, giving
            // marks at 25, 37 and 49.
            int progressDelta = (progressEnd - progressStart) / 6;
            OnStartProgress(progressStart);
            bool isNew = false;
            ClientInfo info = LocalClientInfo(ref isNew);
            if (isNew)
            {
                ClientCreate(info);
            }
            OnStartProgress(progressStart + progressDelta);
            client = PCSession.CreateSession(this, info, AsymmetricKey);
            client.Start(progressStart + 2*progressDelta, progressEnd);
        }
        
        /// <summary>
        /// Do we need a key? If there is an empty key we do, otherwise we don't
        /// </summary>
        private bool NeedsKey(SlurpeeInfo info)
        {
            // License keys are stored per serial in the registry under "Slurpee." plus the serial.
            string license = this.Config.GetReg("Slurpee." + info.Serial, string.Empty);

            if (string.Empty.Equals(license))
            {
                // Falls back to the serial with characters 1 through 6 removed; a key found there
                // is copied to the full-serial entry. Serials shorter than seven characters make
                // Remove throw.
                license = this.Config.GetReg("Slurpee." + info.Serial.Remove(1, 6), string.Empty);
                if (!string.Empty.Equals(license))
                {
                    this.Config.SetReg("Slurpee." + info.Serial, license);
                }
            }

            return (string.Empty.Equals(license));
        }


        /// <summary> Makes sure both sides share a common protocol.</summary>
        private void VersionCheck()
        {
            // If listing fails in any other way, the appliance is taken to speak only "2.0".
            ArrayList protocols = new ArrayList();
            try
            {
                protocols = ListProtocolVersions();
            }
            catch (ApplicationException x)
            {
                // A rejected license key is wiped from the registry so the next NeedsKey call asks
                // for a new one.
                if (x.InnerException.Message.IndexOf("AuthenticationFailed") >= 0)
                {
                    this.Config.SetReg("Slurpee." + this.SlurpeeInfo.Serial, String.Empty);
                    throw new ApplicationException("Bad License key... resetting");
                }
            }
            catch (Exception x)
            {
                // older appliances with no listProtocolVersions method...
                protocols.Add("2.0");
                Engine.SuspiciousException(x);
            }

            // Remote versions are trimmed before comparison; the first common version ends the
            // check.
            foreach (string remote in protocols)
            {
                foreach (string local in SupportedProtocols)
                {
                    if (local.Equals(remote.Trim()))
                    {
                        // Currently no way to influence protocol behavior at runtime if there is more than one.
                        // This means maximum compatibility is obtained with only one supported value.
                        return;
                    }
                }
            }
            throw new ApplicationException("VersionError");
        }


        /// <summary> General purpose exception handling for network errors.</summary>
        private void HandleException(Exception ex, XmlRpcRequest request, 
			bool disconnect)
        {
            // Errors while not connected are logged as benign and swallowed, which is how
            // PostRequest can return null.
            if (!IsConnected)
            {
                Engine.BenignException(ex);
                return;
            }

            // This flags server-side Java null pointer failures, matched in the exception text.
            if (0 < ex.ToString().IndexOf("java.lang.NullPointerException"))
            {
                Engine.UnexpectedException(new Exception(
					"java.lang.NullPointerException from " + request.MethodName, ex));
            }
            Tracer.FormatIf(Tracer.CONNECTION, "HandleException({0}, {1}, {2})",
                ex.ToString(), request.ToString(), disconnect);

            Engine.SuspiciousException(
				new ApplicationException("PostRequest exception; method=" + request.MethodName, ex));
            if (disconnect)
            {
                Disconnect();
            }

            // Only an XmlRpcException is kept in lastError; every error is thrown on to the caller.
            lastError = ex as XmlRpcException;
            throw ex;
        }


        /// <summary>
        /// IDs are compared as strings by value; a null clientId matches only entries with a null
        /// ID.
        /// </summary>
        private ClientInfo GetClient(string clientId)
        {
            foreach (ClientInfo client in KnownClients)
            {
                if (client.ID == clientId)
                    return client;
            }
            return null;
        }

        public bool OneMinuteTimeout
        {
            get { return _OneMinuteTimeout; }
            set { _OneMinuteTimeout = value; }
        }

        public PCSession Client
        {
            get
            {
                lock (clientLock)
                {
                    return this.client;
                }
            }
        }


        /// <summary> This returns the Public/Private key pair, generating it with KeyUtil.GetRSAKeyPair when none is stored yet.</summary>
        private KeyPair AsymmetricKey
        {
            get
            {
                string internalKey = this.Engine.Config.GetReg("InternalKey", null); // goes to client
                string publicKey = this.Engine.Config.GetReg("PublicKey", null); // goes to appliance
                KeyPair pair = null;

                // A new RSA pair is generated and stored whenever either half is missing,
                // replacing any half that remains.
                if (internalKey == null || publicKey == null)
                {
                    pair = KeyUtil.GetRSAKeyPair();
                    this.Engine.Config.SetReg("InternalKey", Convert.ToBase64String((byte[])pair.First));
                    this.Engine.Config.SetReg("PublicKey", Convert.ToBase64String((byte[])pair.Second));
                }
                else
                {
                    pair = new KeyPair(Convert.FromBase64String(internalKey),
                        Convert.FromBase64String(publicKey));
                }

                return pair;
            }
        }

        /// <summary> We share our client ID on this client, since the slurpeeserver and clientserver come down the same network pipe.</summary>
        public string ClientId
        {
            get
            {
                return this.Engine.Config.GetReg("ClientId", null);
            }
            set
            {
                this.Engine.Config.SetReg("ClientId", value);
            }
        }

        /// <summary> This is a lits of clients we know about (we reget this at connect time).</summary>
        public ArrayList KnownClients
        {
            get
            {
                return this._knownClients;
            }
            set
            {
                this._knownClients = value;
            }
        }

        /// <summary> This is a lits of users we know about (we reget this at connect time).</summary>
        public ArrayList KnownLocalUsers
        {
            get
            {
                return this._knownLocalUsers;
            }
            set
            {
                this._knownLocalUsers = value;
            }
        }

        /// <summary> This is a lits of users we know about (we reget this at connect time).</summary>
        public ArrayList KnownRemoteUsers
        {
            get
            {
                return this._knownRemoteUsers;
            }
            set
            {
                this._knownRemoteUsers = value;
            }
        }


        // Appliance properties

        /// <summary> This holds the info for this slurpee.</summary>
        public SlurpeeInfo SlurpeeInfo
        {
            get
            {
                return info;
            }
            set
            {
                info = value;
                // Runs before the address and serial are stored; if no license key exists it
                // throws, leaving info set but the old address and serial in place.
                ResetValidator();

                if (info != null)
                {
                    ServerAddress = info.IPAddress;
                    ServerSerial = info.Serial;
                }
                else
                {
                    ServerAddress = null;
                    ServerSerial = null;
                }
            }
        }

        /// <summary>
        /// This reads from the local registry the serial number of the slurpee this machine is currently protecting...
        /// </summary>
        public string ServerSerial
        {
            get
            {
                return this.Engine.Config.Get("Slurpee.ServerSerial", null);
            }
            set
            {
                // A change of appliance invalidates the session so a new one must be obtained.
                if ((value == null) || (!value.Equals(this.Engine.Config.Get("Slurpee.ServerSerial", null))))
                {
                    session = null;
                    this.Engine.Config.Set("Slurpee.ServerSerial", value);
                }
            }
        }

        /// <summary>
        /// This is the IP address of the last slurpee the user connected to or is connected to...
        /// </summary>
        public string ServerAddress
        {
            get
            {
                return this.Engine.Config.Get("Slurpee.ServerAddress", null);
            }
            set
            {
                if ((value == null) || (!value.Equals(ServerAddress)))
                {
                    session = null;
                    this.Engine.Config.Set("Slurpee.ServerAddress", value);
                }
            }
        }

        /// <summary>
        /// This is the port we use to connect to the slurpee.
        /// </summary>
        public int ServerPort
        {
            get
            {
                // Defaults to port 80 when nothing is stored.
                return this.Engine.Config.Get("Slurpee.ServerPort", 80);
            }
            set
            {
                if (!ServerPort.Equals(value))
                {
                    session = null;
                    this.Engine.Config.Set("Slurpee.ServerPort", value);
                }
            }
        }

        /// <summary> The current status of the connection to the slurpee.
        /// </summary>
        public SlurpeeStatus Status
        {
            get
            {
                return this.slurpeeStatus;
            }
        }

        /// <summary> Convenience method.</summary>
        public bool IsConnected
		{
			get
			{
				return (Status == SlurpeeStatus.Connected);
			}
		}

        public Exception Error
        {
            get
            {
                return lastError;
            }
        }

        /// <summary> Generates the URI that an appliance uses.</summary>
        public String ServerUri
        {
            get
            {
                // Throws until an address is set, so GetSession cannot run before SlurpeeInfo is
                // assigned.
                if(ServerAddress==null)
                {
                    throw new System.ArgumentException("ServerAddress not set");
                }
                return string.Format(@"http://{0}:{1}/{2}", 
					ServerAddress, ServerPort, ApplianceServlet);
            }
        }

        /// <summary>
        /// This is used to get the local validator to generate session HMAC signing.
        /// </summary>
        private void ResetValidator()
        {
            if (this.SlurpeeInfo != null)
            {
                // The stored license key is Base64 and serves directly as the HMAC key for signing
                // requests.
                string sel = this.Config.GetReg("Slurpee." + this.SlurpeeInfo.Serial, string.Empty);
                if (string.Empty.Equals(sel))
                {
                    // Calling code must catch Exceptions of this type and
                    // ask for user to obtain a license key.
                    throw new ApplicationException("No License key for this appliance");
                }
                byte[] key = Convert.FromBase64String(sel);

                validator = new HMACValidator(key);
            }
        }

        public ISharingClient Handler
        {
            get
            {
                return this.handler;
            }
            set
            {
                this.handler = value;
            }
        }

        #region Session management fun
        public UserSession CreateUserSession(UserInfo info, KeyPair asymmetricKey)
        {
            // find local user session
            bool addUser = false;
            UserSession l = null;
            lock (allUserSessionsLock)
            {
                // An existing session for the same user is ended and replaced, not reused.
                l = allUserSessions[info.ID] as UserSession;
            }
            if (l != null)
            {
                EndUserSession(l);
            }
            else
            {
                // The user is registered on the appliance only when no local user with this ID is
                // listed for this client.
                addUser = true; // new, or not
                ArrayList localUsers = ListLocalUsers();
                foreach(UserInfo u in localUsers)
                {
                    if (u.ClientID == Client.ID && u.ID == info.ID)
                    {
                        addUser = false;
                        break;
                    }
                }
            }

            // Client must be set by a successful Connect; after Disconnect it is null and this
            // line throws.
            l = Client.CreateUser(this, info, asymmetricKey, addUser);
            lock (allUserSessionsLock)
            {
                allUserSessions[info.ID] = l;
            }
            return l;
        }


        public void EndUserSession(IUserServlet session)
        {
            UserSession us = session as UserSession;
            string key = us.ID;
            lock (allUserSessionsLock)
            {
                if (allUserSessions.ContainsKey(key))
                {
                    allUserSessions.Remove(key);
                }
            }
            // Detaching the session stops it from posting through this slurpee after it ends.
            us.Slurpee = null;
        }


        public void EndAllSessions()
        {
            lock(clientLock)
            {
                if (client != null)
                {
                    // The PCSession is only dropped here, not stopped; Stop handles stopping.
                    client = null;
                }
            }
            lock (allUserSessionsLock)
            {
                // Swapping in a new table drops all user sessions without detaching each one from
                // this slurpee.
                allUserSessions = new Hashtable();
            }
        }
        #endregion
		#endregion Methods
    }
}
