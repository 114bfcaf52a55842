/*
 * Pairs a bool key with an int value, and because the only constructor takes both, every instance
 * gets both values when it is created.
 */
namespace Calbedex.Plugins.Core.RPC.Models
{
    public class KeyValueBooleanNumber
    {
        bool key;
        public KeyValueBooleanNumber(bool key, int value)
        {
            Key = key;
            Value = value;
        }
        public bool Key { get => key; set => key = value; }
        int value;
        public int Value { get => value; set => this.value = value; }
    }
}
