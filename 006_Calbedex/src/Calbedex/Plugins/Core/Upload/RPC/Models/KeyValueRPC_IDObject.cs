/*
 * Pairs an RPC_ID key with an untyped value; ToString returns null unless the value is a string.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class KeyValueRPC_IDObject
    {
        public RPC_ID Key { get; set; }

        public object Value { get; set; }

        public override string ToString()
        {
            return Value as string;
        }
    }
}
