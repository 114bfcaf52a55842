/*
 * Holds a string key and a string value, with no check on either.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class KeyValueStringString
    {
        string key;
        public string Key { get => key; set => key = value; }
        string value;
        public string Value { get => value; set => this.value = value; }
    }
}
