/*
 * Pairs a bool key with an int value; the constructor assigns both through the properties, and
 * both stay writable afterwards.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    public class KeyValueBooleanNumber
    {
        private bool key;

        private int value;

        public KeyValueBooleanNumber(bool key, int value)
        {
            this.Key = key;
            this.Value = value;
        }

        public bool Key
        {
            get => this.key;
            set => this.key = value;
        }

        public int Value
        {
            get => this.value;
            set => this.value = value;
        }
    }
}
