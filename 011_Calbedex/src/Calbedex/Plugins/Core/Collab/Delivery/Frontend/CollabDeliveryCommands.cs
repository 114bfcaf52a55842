/*
 * Command group in the "SHARE" namespace that reads delivery data from its DeliveryHost, while the
 * base class keeps the same host for closing windows.
 */
using System.Windows;
using Calbedex.Plugins.Core.Collab.Infrastructure;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    [CommandGroup]
    internal class CollabDeliveryCommands : AbstractCollabCommands
    {
        private readonly DeliveryHost _deliveryHost;

        internal CollabDeliveryCommands(DeliveryHost host) : base(host)
        {
            _deliveryHost = host;
        }

        public override string CommandsNamespace => "SHARE";

        /// <summary>
        /// Asks the host on each call without caching, so the result follows whatever context is
        /// active at that moment.
        /// </summary>
        private PluginWeb_DeliveryInitData GetDeliveryInitData()
        {
            return this._deliveryHost.GetDeliveryInitDataFromActiveContext();
        }
    }
}
