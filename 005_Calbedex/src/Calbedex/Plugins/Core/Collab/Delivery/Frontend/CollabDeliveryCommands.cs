/*
 * Serves delivery commands under a fixed command namespace. The delivery host goes to the shared
 * base for window closing and returns its web init data unchanged. Also defines the commit payload
 * carrying name, description, delivery type and disciplines to share with.
 */
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.Common.BoundedContexts.Plugins.Collab.Requests.Delivery;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    // Ignore Spelling: Frontend
    [Frontend]
    internal class CollabDeliveryCommands : AbstractCollabCommands
    {
        /// <summary>
        /// The same object the base stores as a CollabHost, kept typed as DeliveryHost so
        /// GetWebInitData can be called.
        /// </summary>
        private readonly DeliveryHost _deliveryHost;

        internal CollabDeliveryCommands(DeliveryHost host) : base(host)
        {
            _deliveryHost = host;
        }

        public override string CommandsNamespace => "commands/plugins/collab/delivery";

        /// <summary>
        /// Adds nothing to the host's result; any change to init content belongs in the host.
        /// </summary>
        private PluginWeb_DeliveryInitData CmdInitDelivery()
        {
            var initData = _deliveryHost.GetWebInitData();
            return initData;
        }
    }

    internal class PluginWeb_DeliveryCommitData : IDeliveryInfo
    {
        public string DeliveryName { get; set; }

        public string DeliveryDescription { get; set; }

        public DeliveryType DeliveryType { get; set; }

        public List<string> ShareWithDisciplines { get; set; }
    }
}
