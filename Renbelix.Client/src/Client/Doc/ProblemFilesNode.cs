/*
 * Shows a warning node whose children list each problem file reported by the "ProblemFiles"
 * service entity, each with a message chosen from the file's failure class. The constructor
 * registers for the "Alerts" entity's NewAlertInfo remote event and stores the alert's first
 * argument as Count before the first Update. Each later alert with the problem-files ID rebuilds
 * the child list. Detach asks the event client to unregister everything held for this node.
 */
using Renbelix.Core;
using Renbelix.Core.Eventing;
using Renbelix.Core.Notification;
using Renbelix.Core.Sharing;
using Renbelix.Protocol;
using Renbelix.Res;
using Renbelix.Util;

namespace Renbelix.Client.Doc
{
    public class ProblemFilesNode : AlertNode
    {
        public ProblemFilesNode(ENode parent, AlertInfo alert) : base(parent, alert)
        {
            IconIndex=Resources.ShellImages.ForSpecial("Warn");
            Alerts alerts=(Alerts)RootNode.Of(this).ServiceNode.GetServiceEntity("Alerts");
            RootNode.Of(this).EventClient.Register(alerts, "NewAlertInfo", new RemoteEventHandler(alerts_NewAlertInfo));
            Count=(int)(alert.Arguments[0]);
            Update();
        }

        public override void Update()
        {
            base.Update();
            // Children are cleared first, so each Update replaces the list instead of appending
            // duplicates of files already shown.
            ClearChildren();
            ProblemFiles pf=(ProblemFiles)RootNode.Of(this).ServiceNode.GetServiceEntity("ProblemFiles");
            foreach (FileOp fop in pf.GetProblemFileOps())
            {
                // Starts from the generic unknown text; the default case replaces it with the
                // operation's own error text only when that text is non-null.
                string msg=Resources.GetString("Generic.Unknown");
                switch (fop.FileClass)
                {
                    case FileOpClass.Nonexistent: msg=Resources.GetString("ProblemFile.NotFound"); break;
                    case FileOpClass.Inaccessible: msg=Resources.GetString("ProblemFile.Inaccessible"); break;
                    default: if (fop.LastErrorText!=null) msg=fop.LastErrorText; break;
                }
                AddChild(new ProblemFileNode(this, FPath.For(fop.LocalFile), msg));
            }
        }

        public int Count
        {
            // The getter casts the stored object back to int, which is why the constructor sets
            // Count before anything reads it.
            get {return (int)this["Count"];}
            set {this["Count"]=value;}
        }

        public override void Detach()
        {
            EventClient ec=RootNode.Of(this).EventClient;
            if (ec!=null) ec.UnregisterAll(this);
        }

        public void RetryAll()
        {
            // Only children that are ProblemFileNode are retried; any other child is skipped.
            foreach (ENode pfn in Children)
            {
                ProblemFileNode pfn0=pfn as ProblemFileNode;
                if (pfn0!=null) pfn0.Retry();
            }
        }

        public void alerts_NewAlertInfo(RemoteEventArgs args)
        {
            AlertInfo info=args.Args[0] as AlertInfo;
            // Alerts with any other ID are ignored, so only problem-file alerts trigger a rebuild.
            if (info.ID=="FileSharing.ProblemFiles") Update();
        }
    }
}
