/*
 * Pairs an integer key with a string value; both are set by the constructor and stay writable
 * afterwards.
 */
#nullable disable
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
