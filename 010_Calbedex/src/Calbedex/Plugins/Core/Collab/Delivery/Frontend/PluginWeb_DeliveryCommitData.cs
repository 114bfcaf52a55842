/*
 * Delivery details for a commit: name, description, type and the disciplines to share with.
 * CollabDeliveryCommands passes them to IDeliveryHost.CommitDelivery.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Shared.Compatibility;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    internal class PluginWeb_DeliveryCommitData : IDeliveryDetails
    {
        public string DeliveryName { get; set; }

        public string DeliveryDescription { get; set; }

        public DeliveryType DeliveryType { get; set; }

        /// <summary>
        /// Stays null until it is set.
        /// </summary>
        public List<string> ShareWithDisciplines { get; set; }
    }
}
