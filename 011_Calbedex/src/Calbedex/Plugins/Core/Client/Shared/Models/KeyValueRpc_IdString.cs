/*
 * Pairs an EntityId key with a string value; the constructor takes the id as rpcId and stores it
 * as Key.
 */
#nullable disable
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
