/*
 * Mutable pair of an EntityId key and a string value, both set by the constructor.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
	public class KeyValueRpc_IdString
	{
		public KeyValueRpc_IdString(EntityId rpcId, string value)
		{
			Key = rpcId;
			Value = value;
		}

		public EntityId Key { get; set; }
		public string Value { get; set; }
	}
}
