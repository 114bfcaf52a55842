/*
 * Carries the user's delivery choices, namely name, description, delivery type and the disciplines
 * to share with, and implements IDeliveryInfo.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Collab.Enums;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    internal class PluginWeb_DeliveryCommitData : IDeliveryInfo
    {
        public string DeliveryName { get; set; }

        public string DeliveryDescription { get; set; }

        public DeliveryType DeliveryType { get; set; }

        public List<string> ShareWithDisciplines { get; set; }
    }
}
