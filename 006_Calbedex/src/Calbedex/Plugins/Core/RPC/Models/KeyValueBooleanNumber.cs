/*
 * Holds one bool key and int value pair, set through its only constructor, so no parameterless
 * construction exists.
 */
namespace Calbedex.Plugins.Core.RPC.Models
{
    public class KeyValueBooleanNumber
    {
        bool key;
        int value;

        public KeyValueBooleanNumber(
            bool key,
            int value)
        {
            Key = key;
            Value = value;
        }

        public bool Key { get => key; set => key = value; }
        public int Value { get => value; set => this.value = value; }
    }
}
