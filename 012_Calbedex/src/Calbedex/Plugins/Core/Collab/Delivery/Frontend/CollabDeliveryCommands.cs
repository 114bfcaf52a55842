/*
 * Command set under the "Delivery" namespace whose one command, InitData, returns the delivery
 * host's init data; the inherited window-closing commands act on that same host.
 */
using Calbedex.Plugins.Core.Collab.Infrastructure;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
	[CommandSet]
	internal class CollabDeliveryCommands : AbstractCollabCommands
	{
		private readonly DeliveryHost _deliveryHost;

		internal CollabDeliveryCommands(DeliveryHost host) : base(host)
		{
			_deliveryHost = host;
		}

		public override string CommandsNamespace => "Delivery";

		// Commands
		private PluginWeb_DeliveryInitData InitData()
		{
			return _deliveryHost.GetInitData();
		}
	}
}
