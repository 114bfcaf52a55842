/*
 * Data for starting a delivery: model name and path, the available disciplines, and the user's own
 * discipline; Disciplines starts as an empty list.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
	public class PluginWeb_DeliveryInitData
	{
		public string ModelName { get; set; }

		public string ModelPath { get; set; }

		public List<string> Disciplines { get; set; } = new();

		public string UserDiscipline { get; set; }
	}
}
