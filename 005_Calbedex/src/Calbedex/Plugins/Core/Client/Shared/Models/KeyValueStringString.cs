/*
 * Pairs a string key with a string value, both set through the constructor and mutable afterwards.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    public class KeyValueStringString
    {
        public KeyValueStringString(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }
    }
}
