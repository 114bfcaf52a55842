/*
 * Pairs an int key, which defaults to 0, with a string value.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class KeyValueRPC_IDString
    {
        int key;
        public int Key { get => key; set => key = value; }
        string value;
        public string Value { get => value; set => this.value = value; }
    }
}
