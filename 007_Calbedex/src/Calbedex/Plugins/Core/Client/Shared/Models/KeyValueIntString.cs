/*
 * Internal pair of an int key and a string value, set through the properties by the constructor
 * and still writable later; nothing rejects a null value.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    internal class KeyValueIntString
    {
        private int key;

        private string value;

        public KeyValueIntString(int key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        public int Key
        {
            get => this.key;
            set => this.key = value;
        }

        public string Value
        {
            get => this.value;
            set => this.value = value;
        }
    }
}
