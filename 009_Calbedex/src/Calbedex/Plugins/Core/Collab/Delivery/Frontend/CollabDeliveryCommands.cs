/*
 * RPC command set published under the "collabDelivery" namespace. It hands its delivery host to
 * the shared base and also keeps it for _getStateData, which returns the host's CreateInitData
 * result.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
	[RpcCommand]
	internal class CollabDeliveryCommands : AbstractCollabCommands
	{
		private readonly DeliveryPluginBase _deliveryHost;

		public override string CommandsNamespace => "collabDelivery";

		internal CollabDeliveryCommands(DeliveryPluginBase host) : base(host)
		{
			_deliveryHost = host;
		}

		private PluginWeb_DeliveryInitData _getStateData()
		{
			return _deliveryHost.CreateInitData();
		}
	}
}
