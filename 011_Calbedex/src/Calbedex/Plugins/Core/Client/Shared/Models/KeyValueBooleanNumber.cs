/*
 * Pairs a boolean key with an integer value; the constructor sets both, and both stay settable
 * afterwards.
 */
#nullable disable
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
