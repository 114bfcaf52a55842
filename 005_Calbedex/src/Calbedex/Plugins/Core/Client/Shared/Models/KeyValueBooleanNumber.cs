/*
 * Pairs a boolean key with an integer value, both set through the constructor and mutable
 * afterwards.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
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
