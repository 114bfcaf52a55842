/*
 * Delivery command set in the "colltwo" namespace. It forwards requests for the web init data and
 * for a commit to IDeliveryHost, and it inherits the close commands.
 */
using Calbedex.Plugins.Core.Collab.Infrastructure;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    [ExportedCommands]
    internal class CollabDeliveryCommands : AbstractCollabCommands
    {
        private readonly IDeliveryHost _deliveryHost;

        /// <summary>
        /// The base class keeps the same host as ICollabContext for the close commands, and this
        /// class keeps it as IDeliveryHost.
        /// </summary>
        internal CollabDeliveryCommands(IDeliveryHost host) : base(host) { _deliveryHost = host; }

        public override string CommandsNamespace
        {
            get { return "colltwo"; }
        }

        private PluginWeb_DeliveryInitData WebDeliveryInitData()
        {
            return _deliveryHost.GetDeliveryDataInitForWeb();
        }

        private PluginWeb_DeliveryCommitResult CommitDelivery(PluginWeb_DeliveryCommitData deliveryCommitData)
        {
            return _deliveryHost.CommitDelivery(deliveryCommitData);
        }
    }
}
