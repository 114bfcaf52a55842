/*
 * Pairs an entity id with any value; ToString yields the value only when it is a string.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    internal class KeyValueRpc_IdObject
    {
        public EntityId Key { get; set; }

        public object Value { get; set; }

        public override string ToString()
        {
            // Returns null whenever Value is null or not a string.
            return this.Value as string;
        }
    }
}
