/*
 * Keeps as children only those shares from the explore node's roster that qualify for remote
 * access, and turns access on or off by editing each share's RemoteUsers list. Roster add and
 * delete events update the child list as shares appear and go. DoUpdate resynchronizes the whole
 * list against the roster. Property changes on the renbelix node drive AccessEnabled and re-apply
 * access after the registered email changes. Mirroring calls go to the "Slurpee" service entity's
 * client. Detach removes the three handlers the constructor attached.
 */
using System;
using System.Collections;

using Renbelix.Core;
using Renbelix.Core.Server;
using Renbelix.Protocol;
using Renbelix.Res;

namespace Renbelix.Client.Doc
{
    public class RemoteAccessNode : ENode
    {
        /// <summary>
        /// Subscribes to roster and property events, then runs DoUpdate once to pick up shares
        /// already in the roster.
        /// </summary>
        public RemoteAccessNode(ENode parent, ExploreNode exploreNode) : base(parent, Resources.GetString("RemoteAccessNode.Name"))
        {
            IconIndex=Resources.ShellImages.ForSpecial("remote");
            this.exploreNode=exploreNode;
            this.exploreNode.RosterAdd+=new RosterHandler(exploreNode_RosterAdd);
            this.exploreNode.RosterDelete+=new RosterHandler(exploreNode_RosterDelete);
            renbelixNode=RootNode.Of(this).RenbelixNode;
            renbelixNode.PropertyChanged+=new PropertyChangedHandler(renbelixNode_PropertyChanged);            
            DoUpdate();
        }

        public ExploreNode ExploreNode {get {return exploreNode;}}

        public bool AccessEnabled
        {
            get {return (bool)this["AccessEnabled"];}
            set {this["AccessEnabled"]=value;}
        }

        public bool AccessByDefault
        {
            // Reads the engine config and falls back to false when the key is unset; the setter
            // writes the config and copies the value into the node property.
            get {return Engine.GetEngine().Config.Get("RemoteAccess.AccessByDefault", false);}
            set
            {
                Engine.GetEngine().Config.Set("RemoteAccess.AccessByDefault", value);
                this["AccessByDefault"]=value;
            }
        }

        public void EnableMirror(string email, bool enable)
        {
            Slurpee slurpee=(Slurpee)RootNode.Of(this).ServiceNode.GetServiceEntity("Slurpee");
            slurpee.Client.EnableMirroring(email, enable);
        }
        
        public ArrayList GetCandidates()
        {
            Slurpee slurpee=(Slurpee)RootNode.Of(this).ServiceNode.GetServiceEntity("Slurpee");
            // Candidates are looked up for the local account's registered email.
            return slurpee.Client.GetMirrorCandidates(renbelixNode.RegisteredEmail);
        }
        
        public ArrayList GetMirrors(ShareNode folder)
        {
            Slurpee slurpee=(Slurpee)RootNode.Of(this).ServiceNode.GetServiceEntity("Slurpee");
            return slurpee.Client.GetMirrors(folder.ShareID);
        }
        
        public void startMirror(string remoteSlurpeeId, ShareNode share)
        {
            Slurpee slurpee=(Slurpee)RootNode.Of(this).ServiceNode.GetServiceEntity("Slurpee");
            slurpee.Client.StartMirror(remoteSlurpeeId, renbelixNode.RegisteredEmail, share.ShareID, share.Name);
        }
        
        public void stopMirror(string remoteSlurpeeId, ShareNode share)
        {
            Slurpee slurpee=(Slurpee)RootNode.Of(this).ServiceNode.GetServiceEntity("Slurpee");
            slurpee.Client.StopMirror(remoteSlurpeeId, share.ShareID);
        }
        
        public void SetRemoteAccess(ENode[] nodes, bool enable)
        {
            // The nodes and flag are packed into an object array matching SetAccessDelegate's
            // parameters, and SetAccess runs through Invoker.
            SetAccessDelegate d=new SetAccessDelegate(SetAccess);
            Invoker.Invoke(d, new object[] {nodes, enable});
        }

        public override void Update()
        {
            ExploreNode.Update();
            // Refreshes the explore node first, then hands DoUpdate to Invoker instead of calling
            // it directly.
            Invoker.Invoke(new Invoker.V(DoUpdate), 750);
        }

        public override void Detach()
        {
            try
            {
                // Exceptions while unsubscribing are reported through SuspiciousException and not
                // rethrown.
                lock (this)
                {
                    exploreNode.RosterAdd-=new RosterHandler(exploreNode_RosterAdd);
                    exploreNode.RosterDelete-=new RosterHandler(exploreNode_RosterDelete);
                    renbelixNode.PropertyChanged-=new PropertyChangedHandler(renbelixNode_PropertyChanged);
                }
            }
            catch (Exception e)
            {
                Engine.SuspiciousException(e);
            }
        }

        private RenbelixNode renbelixNode;
        
        private ExploreNode exploreNode;

        /// <summary>
        /// Eligibility rules: a Shared share needs FromMe, a Base share needs not FromMe, and a
        /// DotNet share has no ownership condition; all three also need Edit permission. Bookmark
        /// and Unknown shares are never added. For example, a Base share with FromMe true is never
        /// added.
        /// </summary>
        private void exploreNode_RosterAdd(ENode node, ENode child)
        {
            ShareNode share=child as ShareNode;
            switch (share.ShareType)
            {
                case ShareType.Shared:
                    if (share.FromMe && ExploreNode.AllAllowed(new ENode[]{share}, SharePermission.Edit)) AddChild(share);
                    break;
                case ShareType.DotNet:
                    if (ExploreNode.AllAllowed(new ENode[]{share}, SharePermission.Edit)) AddChild(share);
                    break;
                case ShareType.Base:
                    if (!share.FromMe && ExploreNode.AllAllowed(new ENode[]{share}, SharePermission.Edit)) AddChild(share);
                    break;

                case ShareType.Bookmark: break;
                case ShareType.Unknown: break;
            }
        }

        private void exploreNode_RosterDelete(ENode node, ENode child)
        {
            RemoveChild(child);
        }

        private void renbelixNode_PropertyChanged(ENode node, string property, object newValue, bool isPulse)
        {
            switch (property)
            {
                // Access is enabled only while the account state is Confirmed.
                case "AccountState":
                    AccessEnabled=renbelixNode.AccountState==AccountState.Confirmed;
                    break;

                case "RegisteredEmail":
                    // Pulse notifications are skipped, so only a real email change resets access.
                    if (isPulse) break;
                    ArrayList process=new ArrayList();
                    // Every roster share has HasRemoteAccess cleared. Those that had it while
                    // AccessByDefault is on are collected and re-enabled in one batch. For
                    // example, with three shares, two of them enabled, and the default on, two
                    // shares are passed to SetRemoteAccess; with the default off, none are.
                    foreach (ENode node0 in ExploreNode.Children)
                    {
                        ShareNode share=(ShareNode)node0;
                        if (share.HasRemoteAccess && AccessByDefault) process.Add(share);
                        share.HasRemoteAccess=false;
                    }
                    if (process.Count>0) SetRemoteAccess((ENode[])process.ToArray(typeof(ENode)), true);
                    break;
            }
        }
        
        private void DoUpdate()
        {
            // The update is bracketed by OnBeginUpdate and OnEndUpdate. Because the catch reports
            // and swallows the exception, OnEndUpdate still runs after a failure.
            OnBeginUpdate();
            try
            {
                AccessEnabled=renbelixNode.AccountState==AccountState.Confirmed;
                // The roster is copied to a snapshot. Shares missing from the children by name go
                // through the same eligibility check as a roster add. Children no longer in the
                // snapshot are removed.
                ArrayList shares=new ArrayList(ExploreNode.Children);
                foreach (ShareNode share in shares) if (children[share.Name]==null) exploreNode_RosterAdd(ExploreNode, share);
                foreach (ShareNode share in Children) if (!shares.Contains(share)) exploreNode_RosterDelete(ExploreNode, share);
            }
            catch (Exception e) {Engine.GetEngine().UnexpectedException(e);}
            OnEndUpdate();
        }

        private delegate void SetAccessDelegate(ENode[] nodes, bool enable);

        private void SetAccess(ENode[] nodes, bool enable)
        {
            foreach (ENode node in nodes)
            {
                // Entries that are not ShareNode are skipped.
                ShareNode share=node as ShareNode;
                if (share!=null)
                {
                    SetRemoteAccess(share, enable);
                }
            }
        }

        private void SetRemoteAccess(ShareNode share, bool enable)
        {
            // Throws unless the account is confirmed. An exception here ends the loop in
            // SetAccess, so the remaining shares are left unchanged.
            if (!AccessEnabled) throw new ApplicationException("No BG account!");
            // The email is added only if absent and removed only if present. RemoteAccessText
            // shows the pending state only when the list actually changes. The info is posted with
            // the Store action in every case, even when the list did not change.
            ShareInfo info=new ShareInfo((Hashtable)share.ShareInfo);
            if (enable)
            {
                if (!info.RemoteUsers.Contains(renbelixNode.RegisteredEmail))
                {
                    share.RemoteAccessText=Resources.GetString("Enabled.Enabling");
                    info.RemoteUsers.Add(renbelixNode.RegisteredEmail);
                }
            }
            else
            {
                if (info.RemoteUsers.Contains(renbelixNode.RegisteredEmail))
                {
                    share.RemoteAccessText=Resources.GetString("Enabled.Disabling");
                    info.RemoteUsers.Remove(renbelixNode.RegisteredEmail);
                }
            }
            info.Action=InfoAction.Store;
            Session.PostShare(share.ShareID, info);
        }
    }
}
