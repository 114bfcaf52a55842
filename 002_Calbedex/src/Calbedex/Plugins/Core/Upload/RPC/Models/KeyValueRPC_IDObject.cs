/*
 * Pairs an EntityId key with an untyped value, and ToString returns that value only when it is a
 * string, otherwise null.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class KeyValueRPC_IDObject
    {
        public EntityId Key { get; set; }
        public object Value { get; set; }
        
        public override string ToString()
        {
            return Value as string;
        }
    }
}
