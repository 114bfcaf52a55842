/*
 * A mutable pair of an integer key and a string value, set by the constructor or later through the
 * setters.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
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
}
