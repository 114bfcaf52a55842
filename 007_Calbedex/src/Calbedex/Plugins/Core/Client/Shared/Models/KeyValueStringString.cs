/*
 * Pairs a string key with a string value; the constructor stores both as given, null included, and
 * either can be replaced later through its setter.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    public class KeyValueStringString
    {
        private string key;

        private string value;

        public KeyValueStringString(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        public string Key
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
