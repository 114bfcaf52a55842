/*
 * Pairs an entity id with a string value, both supplied to the constructor and writable
 * afterwards.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    public class KeyValueRpc_IdString
    {
        public KeyValueRpc_IdString(
                EntityId rpcId
            , string value)
        {
            this.Key = rpcId;
            this.Value = value;
        }

        public EntityId Key { get; set; }

        public string Value { get; set; }
    }
}
