/*
 * Mutable pair of an int key and a string value.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class KeyValueSharedIntString
    {
        private int key;
        private string value;

        public int Key { get => key; set => key = value; }
        /// <summary>
        /// `this.` separates the field from the setter's value parameter.
        /// </summary>
        public string Value { get => value; set => this.value = value; }
    }
}
