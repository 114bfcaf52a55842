/*
 * Carries the delivery details to commit: name, description, delivery type, and the disciplines to
 * share it with, all exposed through IDeliveryInfo.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Collection.Frontend;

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
