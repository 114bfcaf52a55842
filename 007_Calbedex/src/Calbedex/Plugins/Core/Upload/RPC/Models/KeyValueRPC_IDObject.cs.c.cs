/*
 * Pairs an RPC_ID key with an untyped value, shown as text only when that value is a string.
 */
using Calbedex.Plugins.Core.Upload;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class KeyValueRPC_IDObject
    {
        public RPC_ID Key { get; set; }
        public object Value { get; set; }
        public override string ToString()
        {
            // The as cast returns null when Value is not a string, for example a boxed int.
            return this.Value as string;
        }
    }

}
