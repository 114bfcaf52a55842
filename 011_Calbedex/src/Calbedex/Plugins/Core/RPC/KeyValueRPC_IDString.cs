using System;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Key/value pair carried in remote calls; either property may be null.
    /// </summary>
    public class KeyValueRPC_IDString
    {
        public RpcId Key { get; set; }
        public System.String Value { get; set; }
    }
}
