/*
 * Connects the UI to the connection manager and discovery entities through event registrations on
 * the root EventClient, and Detach removes them. It keeps one ApplianceNode child per discovered
 * serial, adding nodes on NewRenbelix or state changes and updating them on UpdatedRenbelix.
 * StateChange events are mirrored into the State and Progress properties under a lock, and they
 * assert or release the LostConnection alert. Per-serial receivers are called with each update for
 * their serial until they return true. Upgrade details are copied from the manager into an
 * UpgradeManager on demand.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using Renbelix.Core;
using Renbelix.Core.Eventing;
using static Renbelix.Core.Invoker;
using Renbelix.Core.Notification;
using Renbelix.Core.Server;
using Renbelix.Res;
using Renbelix.Util;

namespace Renbelix.Client.Doc {
    /// <summary>
    /// An UI node that represents Renbelix discovery for all connection states.
    /// </summary>
    public class DiscoveryNode : ENode {
        /// <summary>
        /// Returning true removes the receiver after the call. Returning false keeps it for the
        /// next update of that serial.
        /// </summary>
        public delegate bool ResponseReceiver(SlurpeeInfo info);

        public DiscoveryNode(ENode parent, ServiceNode service) : base(parent, "Discovery") {
            // Set first, so the DiscoverCount getter's int cast has a value.
            this.DiscoverCount = 0;
            this.IconIndex = Resources.ShellImages.ForSpecial("brick");
            this.manager = (ConnectionManager) service.GetServiceEntity("ConnectionManager");
            this.discovery = (Discovery) service.GetServiceEntity("Discovery");
            // Handlers are registered before the initial State, Progress and children are read.
            RootNode.Of(parent).EventClient.Register(this.manager, "StateChange", this.manager_StateChange);
            RootNode.Of(parent).EventClient.Register(this.discovery, "NewRenbelix", discovery_NewRenbelix);
            RootNode.Of(parent).EventClient.Register(this.discovery, "UpdatedRenbelix", discovery_UpdatedRenbelix);
            this["State"] = this.manager.State;
            this.Progress = this.manager.Progress;
            CheckChildren();
            this.upgradeManager = new UpgradeManager(Engine.GetEngine().Config);
        }

        public override void Detach() {
            EventClient client = RootNode.Of(this).EventClient;
            if (client != null) {
                client.UnregisterAll(this);
            }
        }

        public void Configure(SlurpeeInfo info) {
            this.discovery.ConfigureSlurpee(info);
        }

        public void DoUpgrade() {
            string url = this.manager.UpgradeUrl;
            // An empty URL is skipped. A null URL gets past this check, but Uri.TryCreate returns
            // false for it.
            if (!string.Empty.Equals(url)) {
                try {
                    Uri uri;
                    // Only absolute http or https URIs are opened. A relative path, or a scheme
                    // such as file, is ignored.
                    if (Uri.TryCreate(url, UriKind.Absolute, out uri)
                        && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)) {
                        Process.Start(uri.AbsoluteUri);
                    }
                }
                catch (Exception ex) {
                    Engine.GetEngine().UnexpectedException(ex);
                }
            }
        }

        public bool CheckXPFirewall() {
            return this.manager.CheckXPFirewall();
        }

        public string CheckZoneAlarmFirewall() {
            return this.manager.CheckZoneAlarmFirewall();
        }

        public void OpenXPFirewall(string appName) {
            S s = this.manager.OpenXPFirewall;
            Invoke(s, appName);
        }

        public bool ApplyLicenseKey(string key) {
            try {
                this.manager.ApplyLicenseKey(key);
            }
            catch (Exception ex) {
                Engine.SuspiciousException(ex);
                // Any failure applying the key is reported and turned into false.
                return false;
            }
            return true;
        }

        public void RetryConnect() {
            this.manager.RetryConnect();
        }

        public void Rescan() {
            // Children are cleared, and doRediscover is set, before discovery runs again. Nodes
            // come back only through CheckChildren.
            ClearChildren();
            this.manager.doRediscover = true;
            try {
                this.discovery.DiscoverSlurpees();
            }
            catch (Exception ex) {
                Engine.GetEngine().UnexpectedException(ex);
            }
        }

        public void BroadcastDiscovery() {
            try {
                this.discovery.BroadcastDiscovery();
            }
            catch (Exception ex) {
                Engine.GetEngine().UnexpectedException(ex);
            }
        }

        public void SelectAppliance(ApplianceNode node) {
            if (null == node) {
                // A null node clears the manager's selection.
                this.manager.Selected = null;
                return;
            }
            this.manager.Selected = node.Renbelix;
        }

        public bool NeedsKey(ApplianceNode app) {
            return app.Renbelix.StateSet(RenbelixState.InstallNeeded | RenbelixState.Update);
        }

        /// <summary>
        /// Holding the same lock as discovery_UpdatedRenbelix; a new receiver for a serial replaces
        /// the old one.
        /// </summary>
        public void RegisterReceiver(DiscoveryNode.ResponseReceiver receiver, string serial) {
            // Uses the same lock as discovery_UpdatedRenbelix, so registration and callback cannot
            // overlap.
            lock (receivers.SyncRoot) {
                receivers[serial] = receiver;
            }
        }

        public ApplianceNode Selected {
            get {
                DiscoveredRenbelix dm = this.manager.Selected;
                foreach (ApplianceNode node in Children) {
                    // Matches the manager's selected appliance by Equals. Returns null when
                    // nothing matches or nothing is selected.
                    if (node.Renbelix.Equals(dm)) {
                        return node;
                    }
                }
                return null;
            }
        }

        public int DiscoverCount {
            get {
                return (int) this["DiscoverCount"];
            }
            set {
                this["DiscoverCount"] = value;
            }
        }

        public ConnectState State {
            get {
                return (ConnectState) this["State"];
            }
        }

        public int Progress {
            get {
                return (int) this["Progress"];
            }
            set {
                // Out-of-range values are stored as 0, not clamped: 150 or -1 become 0, while 100
                // is kept.
                if (value < 0 || value > 100) {
                    this["Progress"] = 0;
                    return;
                }
                this["Progress"] = value;
            }
        }

        public string LastError {
            get {
                return this.manager.LastError;
            }
        }

        public bool UpgradeAvailable {
            get {
                // The refresh result is ignored. With no upgrade info, the manager keeps whatever
                // values it had before.
                RefreshUpgradeManager();
                return this.upgradeManager.NotificationRequired;
            }
        }

        public bool UpgradeNotificationRequired {
            get {
                RefreshUpgradeManager();
                return this.upgradeManager.NotificationRequired;
            }
        }

        public UpgradeManager UpgradeManager {
            get {
                return this.upgradeManager;
            }
        }

        public bool RefreshUpgradeManager() {
            string latest = this.manager.UpgradeVersion;
            // Needs both a version and a non-empty URL. Otherwise it returns false and leaves the
            // UpgradeManager unchanged.
            if ((null == latest) || string.Empty.Equals(this.manager.UpgradeUrl)) {
                return false;
            }
            this.upgradeManager.LatestVersion = latest;
            this.upgradeManager.UpgradeURL = this.manager.UpgradeUrl;
            return true;
        }

        #region Notification handlers

        public void manager_StateChange(RemoteEventArgs args) {
            try {
                // Args[0] is the new state and Args[1] is the progress.
                ConnectState newState = (ConnectState) args.Args[0];
                int progress = (int) args.Args[1];
                // Serializes the compare-and-set of State, so two events cannot both act on the
                // same old state.
                lock (this.stateChangeLock) {
                    if (State != newState) {
                        Tracer.FormatIf(Tracer.DISCOVERY_STATE, "Discovery state changed to {0} at {1} [Thread {2}]",
                            newState, DateTime.Now, AppDomain.GetCurrentThreadId());
                        // Every new state except Inherit triggers a child check through Invoke.
                        if (newState != ConnectState.Inherit) {
                            Invoke(new V(CheckChildren));
                        }
                        // State still holds the old value here. Leaving Connected asserts
                        // LostConnection with the selected appliance's name, or a generic unknown.
                        // Entering Connected releases it.
                        if ((State == ConnectState.Connected) && (newState != ConnectState.Connected)) {
                            RootNode.Of(this).AlertsNode.AssertAlert("DiscoveryNode.LostConnection",
                                this.manager.Selected != null ? this.manager.Selected.Info.HumanName : Resources.GetString("Generic.Unknown"));
                        }
                        else if (newState == ConnectState.Connected) {
                            RootNode.Of(this).ReleaseAlert("DiscoveryNode.LostConnection");
                        }
                        // Stored last, so the comparisons above see the previous state.
                        this["State"] = newState;
                    }
                    // Progress is updated even when the state is unchanged, through the
                    // range-checking setter.
                    Progress = progress;
                }
            }
            catch (Exception ex) {
                Engine.GetEngine().UnexpectedException(ex);
            }
        }

        public void discovery_NewRenbelix(RemoteEventArgs args) {
            Invoke(new V(CheckChildren));
        }

        public void discovery_UpdatedRenbelix(RemoteEventArgs args) {
            // The first argument is taken as the updated appliance.
            DiscoveredRenbelix dm = args.Args[0] as DiscoveredRenbelix;
            try {
                string serial = dm.Serial;
                ApplianceNode node = FindSerial(serial);
                // An update for an unknown serial does not add a node; CheckChildren does that on
                // NewRenbelix.
                if (node != null) {
                    node.Renbelix = dm;
                }
                lock (this.receivers.SyncRoot) {
                    // Skips the lookup entirely when no receivers are registered.
                    if (0 < this.receivers.Count) {
                        ResponseReceiver rr = this.receivers[serial] as ResponseReceiver;
                        if (rr != null) {
                            // Reads the info from the node just refreshed with this update.
                            SlurpeeInfo info = node.Renbelix.Info;
                            if (rr(info)) {
                                // remove it
                                this.receivers.Remove(serial);
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                Engine.GetEngine().UnexpectedException(ex);
            }
        }

        #endregion

        #region Private helper methods

        private void CheckChildren() {
            // Only adds nodes for serials not yet present and never removes any. Rescan clears the
            // children for a full rebuild.
            foreach (DiscoveredRenbelix dm in this.discovery.DiscoveredMirras) {
                if (null == FindSerial(dm.Serial)) {
                    AddChild(new ApplianceNode(this, dm));
                }
            }
        }

        private ApplianceNode FindSerial(string serial) {
            foreach (ENode node in Children) {
                ApplianceNode app = (ApplianceNode) node;
                // Casts each child to ApplianceNode and compares serials with ordinal string
                // Equals.
                if (app.SerialNumber.Equals(serial)) {
                    return app;
                }
            }
            return null;
        }

        #endregion

        #region Working fields

        private readonly Discovery discovery = null;
        private readonly ConnectionManager manager = null;
        readonly UpgradeManager upgradeManager = null;
        /// <summary>
        /// Maps a serial to its ResponseReceiver. A later registration for the same serial replaces
        /// the earlier one.
        /// </summary>
        readonly HybridDictionary receivers = new HybridDictionary();
        /// <summary>
        /// Guards the State comparison and update in manager_StateChange.
        /// </summary>
        readonly object stateChangeLock = new object();

        #endregion Working fields

    }
}
