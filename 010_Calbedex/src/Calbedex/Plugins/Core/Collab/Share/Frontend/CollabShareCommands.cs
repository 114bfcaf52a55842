/*
 * Share command set in the "colltwo" namespace. It forwards requests for init data and for a
 * commit to IShareHost, and it reuses the method names of the delivery set.
 */
using Calbedex.Plugins.Core.Collab.Infrastructure;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
    [ExportedCommands]
    internal class CollabShareCommands : AbstractCollabCommands
    {
        private readonly IShareHost _shareHost;

        internal CollabShareCommands(IShareHost host) : base(host) { _shareHost = host; }

        public override string CommandsNamespace
        {
            get { return "colltwo"; }
        }

        private PluginWeb_ShareInitData WebDeliveryInitData()
        {
            return _shareHost.GetShareDataInitForWeb();
        }

        /// <summary>
        /// Takes no argument, unlike its delivery counterpart, and returns whatever the share host
        /// produces.
        /// </summary>
        private PluginWeb_ShareCommitResult CommitDelivery()
        {
            return _shareHost.CommitShare();
        }
    }
}
