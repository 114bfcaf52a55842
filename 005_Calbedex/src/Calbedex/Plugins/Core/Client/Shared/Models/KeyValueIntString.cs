/*
 * Pairs an integer key with a string value, both set through the constructor and mutable
 * afterwards.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    internal class KeyValueIntString
    {
        public KeyValueIntString(int key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        public int Key { get; set; }

        public string Value { get; set; }
    }
}
