/*
 * Mutable pair of a string key and a string value.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class KeyValueShared
    {
        private string key;
        private string value;

        public string Key { get => key; set => key = value; }
        /// <summary>
        /// `this.` separates the field from the setter's value parameter.
        /// </summary>
        public string Value { get => value; set => this.value = value; }
    }
}
