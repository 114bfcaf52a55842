/*
 * A mutable pair of a boolean key and an integer value, set by the constructor or later through
 * the setters.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    public class KeyValueBooleanNumber
    {
        public KeyValueBooleanNumber(bool key, int value)
        {
            Key = key;
            Value = value;
        }

        public bool Key { get; set; }

        public int Value { get; set; }
    }
}
