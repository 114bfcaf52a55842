using System;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Key/value pair carried in remote calls; the value may be null.
    /// </summary>
    public class KeyValueRPC_IDString
    {
        public EntityId Key { get; set; }
        public System.String Value { get; set; }
    }
}
