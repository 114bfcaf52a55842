/*
 * Pairs an EntityId key with a string value; the constructor's rpcId argument becomes Key, and
 * both properties stay settable after construction.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    public class KeyValueRpc_IdString
    {
        private EntityId key;

        private string value;
        
        public KeyValueRpc_IdString(EntityId rpcId, string value)
        {
            this.Key = rpcId;
            this.Value = value;
        }

        public EntityId Key
        {
            get => this.key;
            set => this.key = value;
        }

        public string Value
        {
            get => this.value;
            set => this.value = value;
        }
    }
}
