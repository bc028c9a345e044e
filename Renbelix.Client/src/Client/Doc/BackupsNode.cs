/*
 * Builds the Backups view from the explore node's shares, keeping only the Folder and Monitor
 * types as children. It listens to roster add and delete events and to the Renbelix node's
 * AccountState changes, and Detach removes those handlers. Update refreshes the explore node and
 * then queues a coalesced DoUpdate, which adds missing shares, drops stale ones and recomputes
 * AccessEnabled. UpdateSizes goes through a second coalescer that wraps Update. Backup creation
 * and purges run through Invoke with private worker methods.
 */
using System;
using System.Collections;
using Renbelix.Core;
using static Renbelix.Core.Invoker;
using Renbelix.Core.Sharing;
using Renbelix.Protocol;
using Renbelix.Res;

namespace Renbelix.Client.Doc {

    /// <summary>
    /// Represents the root node of the Backups view.
    /// </summary>
    public class BackupsNode : ENode {

        /// <summary>
        /// The two coalescers are built with different settings. UpdateSizes feeds Update, and
        /// Update in turn feeds the DoUpdate coalescer.
        /// </summary>
        public BackupsNode(ENode parent, ExploreNode exploreNode) : base(parent, Resources.GetString("BackupsNode.Name")) {
            this.IconIndex = Resources.ShellImages.ForSpecial("backup");
            this.exploreNode = exploreNode;
            this.exploreNode.RosterAdd += exploreNode_RosterAdd;
            this.exploreNode.RosterDelete += exploreNode_RosterDelete;
            this.updateCoalescer = new Coalescer(new V(DoUpdate), null, 250, true);
            this.updateSizeCoalescer = new Coalescer(new V(Update), null, 3000, false);
            // renbelixNode must be assigned before the DoUpdate call below, because DoUpdate reads
            // its AccountState.
            this.renbelixNode = RootNode.Of(this).RenbelixNode;
            this.renbelixNode.PropertyChanged += renbelixNode_PropertyChanged;
            // This first direct DoUpdate also gives AccessEnabled a value, which the getter's bool
            // cast needs.
            DoUpdate();
        }

        public ExploreNode ExploreNode {
            get {
                return this.exploreNode;
            }
        }

        public bool AccessEnabled {
            get {
                return (bool) this["AccessEnabled"];
            }
            set {
                this["AccessEnabled"] = value;
            }
        }

        delegate void CreateBackupDelegate(string name, string path, RestoreInfo backupCookie);

        public FileSharing Sharing {
            get {
                return ExploreNode.Sharing;
            }
        }

        public void CreateBackup(string name, string path, RestoreInfo backupCookie) {
            CreateBackupDelegate cbd = new CreateBackupDelegate(DoCreateBackup);
            // Wraps DoCreateBackup in a delegate and hands it to Invoke along with the three
            // arguments.
            Invoke(cbd, name, path, backupCookie);
        }

        public void DeleteBackup(ShareNode share) {
            // A share without a monitor is deleted by its share ID. A monitored share is removed
            // through the MonitorID in its ShareInfo.
            if (share.Monitor == null) {
                this.Session.DeleteShare(share.ShareID);
            }
            else {
                this.Session.DeleteMonitor(share.ShareInfo.MonitorID);
            }
        }

        private delegate void PurgeMethod(ENode[] items);

        public void PurgeDeleted(MonNode[] items) {
            PurgeMethod m = DoPurgeDeleted;
            // The cast to object keeps a params object[] parameter from taking the MonNode array
            // as its whole argument list, so the array reaches the worker as its one argument.
            Invoke(m, (object) items);
        }

        public void PurgeVersions(MonNode[] items) {
            PurgeMethod m = DoPurgeVersions;
            Invoke(m, (object) items);
        }

        public void UpdateSizes() {
            this.updateSizeCoalescer.Coalesce();
        }

        public override void Update() {
            // Refreshes the explore node first, so the coalesced DoUpdate compares against its
            // latest children.
            ExploreNode.Update();
            this.updateCoalescer.Coalesce();
        }

        public override void Detach() {
            try {
                this.exploreNode.RosterAdd -= exploreNode_RosterAdd;
                this.exploreNode.RosterDelete -= exploreNode_RosterDelete;
                this.renbelixNode.PropertyChanged -= renbelixNode_PropertyChanged;
                // Expects every child to be a ShareNode; any failure is reported as suspicious
                // rather than thrown.
                foreach (ENode child in this.Children) {
                    ShareNode share = (ShareNode) child;
                    share.Detach();
                }
            }
            catch (Exception ex) {
                Engine.SuspiciousException(ex);
            }
        }

        private void exploreNode_RosterAdd(ENode node, ENode child) {
            ShareNode share = child as ShareNode;
            // Only Folder and Monitor shares become children. Other types are ignored here, so
            // DoUpdate checks and skips them again on every pass.
            switch (share.ShareType) {
                case ShareType.Folder:
                case ShareType.Monitor:
                    // Points the share's parent at this node before it is added.
                    share.parentNode = this;
                    this.AddChild(share);
                    break;
            }
        }

        private void exploreNode_RosterDelete(ENode node, ENode child) {
            this.RemoveChild(child);
        }

        private void renbelixNode_PropertyChanged(ENode node, string property, object newValue, bool isPulse) {
            if (property == "AccountState") {
                // Access is enabled only while the account state is Confirmed. Other property
                // changes are ignored.
                AccessEnabled = (this.renbelixNode.AccountState == AccountState.Confirmed);
            }
        }

        private void DoUpdate() {
            this.AccessEnabled = (this.renbelixNode.AccountState == AccountState.Confirmed);
            OnBeginUpdate();
            try {
                // A snapshot of the explore node's children. Shares are matched by Name when
                // adding and by reference when removing.
                ArrayList newChildren = new ArrayList(this.ExploreNode.Children);
                foreach (ShareNode node in newChildren) {
                    if (null == this.children[node.Name]) {
                        this.exploreNode_RosterAdd(this.ExploreNode, node);
                    }
                }
                // Second pass: any child that is no longer under the explore node is removed.
                foreach (ENode entity in this.Children) {
                    ShareNode node = (ShareNode) entity;
                    if (!newChildren.Contains(node)) {
                        this.exploreNode_RosterDelete(this.ExploreNode, child: node);
                    }
                }
            }
            catch (Exception ex) {
                Engine.GetEngine().UnexpectedException(ex);
            }
            OnEndUpdate();
        }

        private void DoPurgeDeleted(ENode[] items) {
            // The first item decides the mode. Each ShareNode with a Folder gets its own purge of
            // that folder's relpath; a share without a Folder is skipped.
            if (items[0] is ShareNode) {
                foreach (ShareNode share in items) {
                    if (share.Folder != null) {
                        this.Session.PurgeDeleted(share.ShareID, new ArrayList(new string[1] {
                            share.Folder.Relpath
                        }));
                    }
                }
            }
            else {
                ArrayList victims = new ArrayList();
                foreach (MonNode node in items) {
                    victims.Add(node.Relpath);
                }
                // In MonNode mode, all relpaths go in one call under the share of the first item.
                // The code therefore expects every item to come from that share.
                this.Session.PurgeDeleted(ShareNode.For((MonNode) items[0]).ShareID, victims);
            }
        }

        private void DoPurgeVersions(ENode[] items) {
            // Same branching as DoPurgeDeleted, but purges versions instead of deleted items.
            if (items[0] is ShareNode) {
                foreach (ShareNode share in items) {
                    if (share.Folder != null) {
                        this.Session.PurgeVersions(share.ShareID, new ArrayList(new string[1] {
                            share.Folder.Relpath
                        }));
                    }
                }
            }
            else {
                ArrayList victims = new ArrayList();
                foreach (MonNode node in items) {
                    victims.Add(node.Relpath);
                }
                this.Session.PurgeVersions(ShareNode.For((MonNode) items[0]).ShareID, victims);
            }
        }

        private void DoCreateBackup(string name, string path, RestoreInfo backupCookie) {
            // Nothing is created unless TestMonitor succeeds for the path. A null ShareInfo from
            // CreateBackup also ends the method.
            if (this.Sharing.TestMonitor(path).Success) {
                ShareInfo share = this.Sharing.CreateBackup(this.Session, name, path, backupCookie);
                if (share == null) {
                    return;
                }
                RemoteAccessNode rnode = RootNode.Of(this).RemoteAccessNode;
                // When remote access is both enabled and on by default, the new share is marked
                // for update. The registered email is added to its remote users and the share is
                // posted back.
                if (rnode.AccessEnabled && rnode.AccessByDefault) {
                    share.Action = InfoAction.Update;
                    share.RemoteUsers.Add(this.renbelixNode.RegisteredEmail);
                    this.Session.PostShare(share.ID, share);
                }
            }
        }

        // working
        private readonly ExploreNode exploreNode = null;
        private readonly RenbelixNode renbelixNode = null;
        /// <summary>
        /// Coalesces DoUpdate calls.
        /// </summary>
        readonly Coalescer updateCoalescer = null;
        /// <summary>
        /// Coalesces size refreshes, which run the full Update.
        /// </summary>
        readonly Coalescer updateSizeCoalescer = null;
    }
}
