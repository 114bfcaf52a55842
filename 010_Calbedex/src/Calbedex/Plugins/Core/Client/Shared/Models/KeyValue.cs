/*
 * Small key/value pair types whose keys are a bool, an int, a BuildingModelId or a string, and
 * whose values are an int, a string or an object.
 */
using Calbedex.Plugins.Core.Client.Shared.Compatibility;

namespace Calbedex.Plugins.Core.Client.Shared.Models
{

    public class KeyValueBooleanNumber
    {
        public KeyValueBooleanNumber(bool key, int value)
        {
            Key = key;
            Value = value;
        }

        public bool Key { get; set; }
        public int Value { get; set; }
    }

    internal class KeyValueIntString
    {
        public KeyValueIntString(int key, string value)
        {
            Key = key;
            Value = value;
        }

        public int Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Has no constructor, unlike the other pairs, so Key and Value stay at their defaults until
    /// they are set.
    /// </summary>
    internal class KeyValueRpc_IdObject
    {
        public BuildingModelId Key { get; set; }

        public object Value { get; set; }

        public override string ToString()
        {
            // The "as" cast gives null whenever Value is not a string, so non-string values print
            // as null, not as their own text.
            return Value as string;
        }
    }

    public class KeyValueRpc_IdString
    {
        public KeyValueRpc_IdString(BuildingModelId rpcId, string value)
        {
            Key = rpcId;
            Value = value;
        }

        public BuildingModelId Key { get; set; }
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
