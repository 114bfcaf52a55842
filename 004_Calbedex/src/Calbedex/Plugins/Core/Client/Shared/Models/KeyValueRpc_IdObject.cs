/*
 * Mutable key/value pairs keyed by an EntityId or a string. The object-valued pair has no
 * constructor and is filled through its setters; the other two take both parts in their
 * constructors.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    internal class KeyValueRpc_IdObject
    {
        public EntityId Key { get; set; }

        public object Value { get; set; }

        /// <summary>
        /// The `as` cast yields the value only when it is a string; for any other type, or a null
        /// value, this returns null rather than a type name.
        /// </summary>
        public override string ToString()
        {
            return Value as string;
        }
    }

    public class KeyValueRpc_IdString
    {
        public KeyValueRpc_IdString(EntityId rpcId, string value)
        {
            Key = rpcId;
            Value = value;
        }

        public EntityId Key { get; set; }

        public string Value { get; set; }
    }

    public class KeyValueStringString
    {
        public KeyValueStringString(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }
    }
}
