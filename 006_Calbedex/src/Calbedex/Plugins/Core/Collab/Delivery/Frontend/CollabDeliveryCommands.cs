/*
 * Delivery dialog commands, published under "collabDeliveryCommands", that pass the init-data and
 * commit requests straight to the delivery host and return its results.
 */
namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    [PluginComponent]
    class CollabDeliveryCommands : Infrastructure.AbstractCollabCommands
    {
        private readonly IDeliveryHost _deliveryHost;

        internal CollabDeliveryCommands(IDeliveryHost host)
            : base(host)
        {
            // The same host also serves the base class for closing windows.
            _deliveryHost = host;
        }

        public override string CommandsNamespace => "collabDeliveryCommands";

        PluginWeb_DeliveryInitData GetDeliveryInitData() { return _deliveryHost.GetDeliveryInitData(); }

        public PluginWeb_DeliveryCommitResult CommitDelivery(PluginWeb_DeliveryCommitData uiData)
        {
            return _deliveryHost.Web_CommitDelivery(uiData);
        }
    }



}
