/*
 * Node that holds a recommended-backups manager, created and initialized with null at
 * construction. It also keeps the root config node's config and a path to
 * "RecommendedBackups.config" in the engine folder.
 */
using Renbelix.Core;
using Renbelix.Util;

namespace Renbelix.Client.Doc
{
    public class RecommendedBackupsManagerNode : ENode
    {
        public readonly Renbelix.Client.Util.RecommendedBackupsManager manager;

        private ExplicitCommitConfig config;
        
        private string userConfigFileName;

        public RecommendedBackupsManagerNode(ENode parent,string name):base(parent,name)
        {
            config = RootNode.Of(parent).ConfigNode.Config; 
            userConfigFileName=System.IO.Path.Combine(Renbelix.Core.Engine.GetEngine().Folder.FullName,"RecommendedBackups.config");
            manager=new Renbelix.Client.Util.RecommendedBackupsManager();
            manager.Init(null);
        }

        public void InitFromUserConfig()
        {
        }

        public void CommitToUserConfig()
        {
        }

    }
}
