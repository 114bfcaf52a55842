/*
 * Pairs a boolean key with an integer value, both set together by the constructor.
 */
namespace Calbedex.Plugins.Core.RPC.Models
{
    public class KeyValueBooleanNumber
    {
        public KeyValueBooleanNumber(bool key, int value)
        {
            this.Key = key;
            this.Value = value;
        }

        public bool Key { get; set; }

        public int Value { get; set; }
    }
}
