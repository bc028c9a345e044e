/*
 * Runs the client side of an XML-RPC conversation with the Slurpee State Server for a PC or Mac
 * client. Start performs a Diffie-Hellman exchange through CreateClientSession and stores the
 * derived Key. It then sends the client's info and starts a JobPoller, reporting progress to the
 * Slurpee at five points along the way. Each servlet method builds a named request, adds its
 * parameters and posts it through the PostRequest override, which stamps the client's Validator
 * and ID and forwards the request to the Slurpee. CreateSession hands out one shared instance
 * under a lock, and CreateUser derives user sessions that each get a key from their own exchange.
 */
namespace Renbelix.Core.Server {
    using System;
    using System.Collections;
    using System.Net;
    using Renbelix.Core.Work;
    using Renbelix.Core.XmlRpc;
    using Renbelix.Protocol;
    using Renbelix.Util;
    using Renbelix.Util.Crypto;

    /// <summary>
    /// Session for PC and MAC clients
    /// </summary>
    public class PCSession : Session, ISessionFactory, IClientServlet {
        /// <summary>
        /// Lock object for CreateSession, so two threads cannot both see a null singleton and each
        /// build an instance.
        /// </summary>
        private static object global = new object();

        /// <summary>
        /// The instance CreateSession hands out; once set it is not replaced here, so later calls
        /// ignore their arguments and get the first session back.
        /// </summary>
        private static PCSession singleton = null;

        /// <summary>
        /// Created only by the three-argument constructor; Start starts it and Stop stops it.
        /// </summary>
        private JobPoller jobPoller;

        /// <summary>
        /// Leaves jobPoller unset, so Start and Stop need an instance built by the other
        /// constructor.
        /// </summary>
        internal PCSession() { }

        internal PCSession(Slurpee slurpee, ClientInfo info, KeyPair asymmetricKey) : base(slurpee, info, asymmetricKey) {
            this.jobPoller = new JobPoller(this);
        }

        /// <summary>
        /// Connect to Slurpee State Server using Diffie-Hellman key exchange algorithm
        /// </summary>
        public void Start(int progressStart, int progressEnd) {
            // Integer division splits the range into four steps and the remainder lands on the
            // final jump: with 0 and 10 the step is 2, so progress reads 0, 2, 4, 6 and then 10.
            int progressStep = (progressEnd - progressStart) / 4;
            this.Slurpee.OnStartProgress(progressStart);

            DiffieHellman dh = new DiffieHellman();
            // This side's exchange data, which the server needs before it can return its own.
            string keyExchangeData = dh.ComputeX();

            this.Slurpee.OnStartProgress(progressStart + progressStep);

            // The server's reply carries its exchange data; it must arrive before ComputeKey can
            // combine both halves into the shared Key.
            SessionInfo sessionInfo = this.CreateClientSession(this.Info.ID, keyExchangeData);

            dh.KeyExchangeData = sessionInfo.KeyExchangeData;
            // Key is assigned before SetClientInfo and the poller start, so every later request in
            // Start is posted after the exchange has finished.
            Key = dh.ComputeKey();

            this.Slurpee.OnStartProgress(progressStart + 2 * progressStep);

            // Timezone and protocol version are filled in just before the info is pushed, so the
            // server receives them with the rest of the ClientInfo.
            this.Info.Timezone = GenUtil.GetLocalGmtOffsetString();
            this.Info.ProtocolVersion = "2.1";
            this.SetClientInfo(this.Info);

            this.Slurpee.OnStartProgress(progressStart + 3 * progressStep);

            // Polling begins only after the key exchange and client registration; the last
            // progress report follows it.
            this.jobPoller.Start();

            this.Slurpee.OnStartProgress(progressEnd);
        }

        /// <summary>
        /// Disconnect client from Slurpee State Server immediately
        /// </summary>
        public void Stop() {
            // Stops polling first, then clears Slurpee, which the PostRequest override uses to
            // send every request.
            jobPoller.Stop();

            this.Slurpee = null;
        }

        /// <summary>
        /// Returns the shared session, building it on the first call; the lock makes the null check
        /// and the assignment one step across threads.
        /// </summary>
        public static PCSession CreateSession(Slurpee slurpee, ClientInfo info, KeyPair asymmetricKey) {
            lock (global) {
                if (singleton == null) {
                    singleton = new PCSession(slurpee, info, asymmetricKey);
                }
                return singleton;
            }
        }

        #region iProtocol.ISessionFactory Members

        public SessionInfo CreateUserSession(string userId, string keyExchangeData) {
            // Always throws; user sessions are opened by CreateUser through a UserSession instead.
            throw new Exception("CreateUserSession is unsuported method");
        }

        #endregion

        #region iProtocol.IClientServlet Members

        public SessionInfo CreateClientSession(string clientId, string keyExchangeData) {
            XmlRpcRequest request = new XmlRpcRequest("session.createClientSession");
            request.AddParam(clientId);
            request.AddParam(keyExchangeData);
            // Posted with connectRequired false and disconnectOnError true.
            XmlRpcResponse response = this.PostRequest(request, false, true, Tracer.PROTOCOL_CLIENT);
            SessionInfo sessionInfo = new SessionInfo();
            // A direct cast: a non-string reply throws InvalidCastException, while a null reply
            // passes through as a null KeyExchangeData.
            sessionInfo.KeyExchangeData = (string)response.ReturnValue;
            return sessionInfo;
        }

        public ClientWorkInfo GetWork() {
            ClientWorkInfo clientWork = this.GetWork(true);
            // A null result from the first try is treated as a timeout and retried once; if the
            // retry also yields null, null is returned to the caller.
            if (clientWork == null) {
                Tracer.TraceIf(Tracer.TIMEOUTS, "GetWork first request failed (assumed timeout).  Retrying...");
                clientWork = this.GetWork(false);
            }
            return clientWork;
        }

        ClientWorkInfo GetWork(bool firstAttempt) {
            ClientWorkInfo clientWork = null;
            // Both tries require a connection; only the retry, with firstAttempt false, asks
            // PostRequest to disconnect on error. Tracing needs both PROTOCOL_CLIENT and PERIODIC.
            XmlRpcResponse response = this.PostRequest(new XmlRpcRequest("client.getWork", firstAttempt), true, !firstAttempt, Tracer.PROTOCOL_CLIENT && Tracer.PERIODIC);
            if (response != null && response.ReturnValue != null) {
                Hashtable hash = (Hashtable)response.ReturnValue;
                // Overwrites any id in the reply with a fresh GUID, so each fetched work item gets
                // a distinct id even if the server repeats one.
                hash["id"] = Guid.NewGuid().ToString();
                clientWork = new ClientWorkInfo(hash);
            }
            return clientWork;
        }

        public void PutWork(ClientWorkInfo info) {
            XmlRpcRequest request = new XmlRpcRequest("client.putWork");
            // The session ID goes first, then the work info converted by its explicit Hashtable
            // cast.
            request.AddParam(this.ID);
            request.AddParam((Hashtable)info);
            this.PostRequest(request, Tracer.PROTOCOL_CLIENT && Tracer.PERIODIC);
        }

        public void SetClientInfo(ClientInfo info) {
            XmlRpcRequest request = new XmlRpcRequest("client.setClientInfo");
            request.AddParam((Hashtable)info);
            // Uses connectRequired and disconnectOnError both false, the same flags as the
            // createClientSession call made earlier in Start.
            PostRequest(request, false, false, Tracer.PROTOCOL_CLIENT);
        }

        public void SetClientActivity(ClientActivityInfo clientActivityInfo) {
            XmlRpcRequest request = new XmlRpcRequest("client.setClientActivity");
            request.AddParam((Hashtable)clientActivityInfo);
            PostRequest(request, Tracer.PROTOCOL_CLIENT);
        }

        /// <summary>
        /// Get the list of the monitors availabla for this client
        /// </summary>
        public ArrayList ListMonitors() {
            XmlRpcResponse response = PostRequest(new XmlRpcRequest("client.listMonitors"), Tracer.PROTOCOL_CLIENT);
            // The as operator yields null instead of throwing when ReturnValue is null or not an
            // ArrayList; the other list methods here behave the same, except
            // ListClientSubscriptions.
            return response.ReturnValue as ArrayList;
        }

        /// <summary>
        /// Get the list of the subscriptions for the current client
        /// </summary>
        public ArrayList ListClientSubscriptions() {
            // Uses this session's ID, which is read from Info.ID.
            return ListClientSubscriptions(ID);
        }

        /// <summary>
        /// Get the list of the subscriptions for the specified client
        /// </summary>
        public ArrayList ListClientSubscriptions(string clientId) {
            XmlRpcRequest request = new XmlRpcRequest("client.listClientSubscriptions");
            request.AddParam(clientId);
            XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_CLIENT);
            // A null response or ReturnValue becomes a ProtocolViolationException; a non-null
            // value of another type still comes back as null through the as cast.
            if (response == null || response.ReturnValue == null) {
                throw new ProtocolViolationException("Null response from IClientServlet#ListClientSubscriptions");
            }
            return response.ReturnValue as ArrayList;
        }

        public ArrayList ListMonitorSubscriptions(string monId) {
            XmlRpcRequest request = new XmlRpcRequest("client.listMonitorSubscription");
            request.AddParam(monId);
            XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_CLIENT);
            return response.ReturnValue as ArrayList;
        }

        public MonitorInfo GetMonitorInfo(string monId) {
            XmlRpcRequest request = new XmlRpcRequest("client.getMonitorInfo");
            request.AddParam(monId);
            XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_CLIENT);
            // The explicit Hashtable cast throws InvalidCastException if the server returns
            // another type.
            return new MonitorInfo((Hashtable)response.ReturnValue);
        }

        public ShareInfo GetShareInfo(string shareId) {
            XmlRpcRequest request = new XmlRpcRequest("client.getShareInfo");
            request.AddParam(shareId);
            XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_CLIENT);
            return new ShareInfo((Hashtable)response.ReturnValue);
        }

        public void ReportChanges(string subscriptionId, ArrayList changeList) {
            XmlRpcRequest request = new XmlRpcRequest("client.reportChanges");
            request.AddParam(subscriptionId);
            // The whole change list travels as one parameter after the subscription id.
            request.AddParam(changeList);
            PostRequest(request, Tracer.PROTOCOL_CLIENT);
        }

        public void SetMetadata(MetadataInfo metadataInfo) {
            XmlRpcRequest request = new XmlRpcRequest("client.setMetadata");
            request.AddParam((Hashtable)metadataInfo);
            PostRequest(request, Tracer.PROTOCOL_CLIENT);
        }

        public MetadataInfo GetMetadata(MetadataInfo target) {
            XmlRpcRequest request = new XmlRpcRequest("client.setMetadata");
            request.AddParam((Hashtable)target);
            XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_CLIENT);
            return new MetadataInfo((Hashtable)response.ReturnValue);
        }

        public void ConfirmFileOp(Hashtable confirmationCookie) {
            XmlRpcRequest request = new XmlRpcRequest("client.confirmFileOp");
            request.AddParam(confirmationCookie);
            PostRequest(request, Tracer.PROTOCOL_CLIENT);
        }

        public void RequestSynchronization() {
            XmlRpcRequest request = new XmlRpcRequest("client.requestSynchronization");
            PostRequest(request, Tracer.PROTOCOL_CLIENT);
        }

        public void SubmitHealthReport(ClientHealthInfo info) {
            XmlRpcRequest request = new XmlRpcRequest("client.submitHealthReport");
            request.AddParam((Hashtable)info);
            // Because && binds tighter than ||, this traces when HEALTH is on, or when
            // PROTOCOL_CLIENT and PERIODIC are both on.
            PostRequest(request, Tracer.HEALTH || Tracer.PROTOCOL_CLIENT && Tracer.PERIODIC);
        }

        public void UserCreateLocal(UserInfo info) {
            XmlRpcRequest request = new XmlRpcRequest("client.userCreateLocal");
            request.AddParam((Hashtable)info);
            PostRequest(request, Tracer.PROTOCOL_CLIENT);
        }

        public void SetSubscriptionInfo(SubscriptionInfo info) {
            XmlRpcRequest request = new XmlRpcRequest("client.setSubscriptionInfo");
            request.AddParam((Hashtable)info);
            PostRequest(request, Tracer.PROTOCOL_CLIENT);
        }

        public void EnableMirroring(string userId, bool enabled) {
            XmlRpcRequest request = new XmlRpcRequest("client.enableMirroring");
            // An empty string fills the first parameter slot, ahead of userId and enabled.
            request.AddParam(string.Empty);
            request.AddParam(userId);
            request.AddParam(enabled);
            PostRequest(request, Tracer.PROTOCOL_CLIENT);
        }

        public ArrayList GetMirrorCandidates(string userId) {
            XmlRpcRequest request = new XmlRpcRequest("client.getMirrorCandidates");
            request.AddParam(userId);
            XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_CLIENT);
            return response.ReturnValue as ArrayList;
        }

        public ArrayList GetMirrors(string monId) {
            XmlRpcRequest request = new XmlRpcRequest("client.getMirrors");
            request.AddParam(monId);
            XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_CLIENT);
            return response.ReturnValue as ArrayList;
        }

        public void StartMirror(string remoteSlurpeeId, string userId, string shareId, string name) {
            XmlRpcRequest request = new XmlRpcRequest("client.startMirror");
            request.AddParam(remoteSlurpeeId);
            request.AddParam(userId);
            request.AddParam(shareId);
            request.AddParam(name);
            PostRequest(request, Tracer.PROTOCOL_CLIENT);
        }

        public void StopMirror(string slurpeeId, string monId) {
            XmlRpcRequest request = new XmlRpcRequest("client.stopMirror");
            request.AddParam(slurpeeId);
            request.AddParam(monId);
            PostRequest(request, Tracer.PROTOCOL_CLIENT);
        }

        public bool MonitorIsDeleted(string monId, string relpath) {
            XmlRpcRequest request = new XmlRpcRequest("client.monitorIsDeleted");
            request.AddParam(monId);
            request.AddParam(relpath);
            XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_CLIENT);
            // Unboxing: a null ReturnValue throws NullReferenceException and a non-bool value
            // throws InvalidCastException.
            return (bool)response.ReturnValue;
        }

        public void MonitorForceFileSync(string monId, string relpath, string verId) {
            XmlRpcRequest request = new XmlRpcRequest("client.monitorForceFileSync");
            request.AddParam(monId);
            request.AddParam(relpath);
            request.AddParam(verId);
            this.PostRequest(request, Tracer.PROTOCOL_CLIENT);
        }

        public ArrayList MonitorGetPermissions(string monId) {
            XmlRpcRequest request = new XmlRpcRequest("client.monitorGetPermissions");
            request.AddParam(monId);
            XmlRpcResponse response = PostRequest(request, Tracer.PROTOCOL_CLIENT);
            return response.ReturnValue as ArrayList;
        }

        public void Unsubscribe(String subscriptionId) {
            XmlRpcRequest request = new XmlRpcRequest("client.unsubscribe", true);
            request.AddParam(subscriptionId);
            PostRequest(request, Tracer.PROTOCOL_CLIENT);
        }

        #endregion

        /// <summary>
        /// Create a new user at this PC
        /// </summary>
        public UserSession CreateUser(Slurpee slurpee, UserInfo info, KeyPair asymmetricKey, bool create) {

            // create the session object and exchange session keys
            info.ClientID = this.ID;
            // The serial comes from this session's Slurpee, not from the slurpee argument, which
            // only goes to UserSession.CreateSession.
            info.SlurpeeId = this.Slurpee.SlurpeeInfo.Serial;
            UserSession session = UserSession.CreateSession(slurpee, info, asymmetricKey);

            // tell the local slurpee to create the user
            if (create) {
                // The user is set up on the local Slurpee only when create is true.
                this.UserCreateLocal(info);
            }

            // generate new session keys
            DiffieHellman dh = new DiffieHellman();
            string keyExchangeData = dh.ComputeX();

            // The exchange runs over the new user session with that session's ID, so it gets a Key
            // from a fresh exchange rather than this client's.
            SessionInfo sessionInfo = session.CreateUserSession(session.ID, keyExchangeData);

            dh.KeyExchangeData = sessionInfo.KeyExchangeData;
            session.Key = dh.ComputeKey();

            return session;
        }

        public ClientInfo Info {
            // Casts the session info held by the base class; the cast throws if that object is not
            // a ClientInfo.
            get { return (ClientInfo)base.SessionInfo; }
        }

        public override string ID {
            // ID and Name read straight from Info on each access, so they track the current
            // ClientInfo.
            get { return Info.ID; }
        }

        public override string Name {
            get { return Info.Name; }
        }

        public string ClientPlatform {
            // Read and written through the engine config on each access, with "windows.net" passed
            // to Config.Get as the fallback.
            get { return this.Slurpee.Engine.Config.Get("ClientPlatform", "windows.net"); }
            set { this.Slurpee.Engine.Config.Set("ClientPlatform", value); }
        }

        /// <summary>
        /// Overrides the Session method: stamps the request with this client's validator and ID and sends it through the Slurpee
        /// </summary>
        public override XmlRpcResponse PostRequest(XmlRpcRequest request, bool connectRequired, bool disconnectOnError, bool traceFlag) {
            // Every request through this override gets this session's Validator and ID before the
            // Slurpee sends it, so the servlet methods do not set them themselves.
            request.Validator = this.Validator;
            request.ID = this.ID;
            return this.Slurpee.PostRequest(request, connectRequired, disconnectOnError, traceFlag);
        }
    }

    /// <summary>
    /// Serializable, with a fixed message and no other state.
    /// </summary>
    [Serializable]
    public class SlurpeeNotConnectedException : ApplicationException {
        public SlurpeeNotConnectedException()
            : base("Slurpee not connected") {
        }
    }
}
