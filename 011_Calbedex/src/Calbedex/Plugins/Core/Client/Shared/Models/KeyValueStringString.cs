/*
 * Pairs a string key with a string value; both are set by the constructor and stay settable
 * afterwards.
 */
#nullable disable
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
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
