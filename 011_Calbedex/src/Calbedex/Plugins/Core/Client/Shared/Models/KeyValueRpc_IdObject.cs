/*
 * Pairs an EntityId key with a value of any type.
 */
using global::System;

namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    internal class KeyValueRpc_IdObject
    {
        public EntityId Key { get; set; }

        public object Value { get; set; }

        public override string ToString()
        {
            // Yields null when Value is not a string, including when Value is null.
            return Value as string;
        }
    }
}
