/*
 * Pairs an EntityId key with a string value for RPC transfer.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class KeyValueRPC_IDString
    {
        public EntityId Key { get; set; }
        public string Value { get; set; }
    }
}
