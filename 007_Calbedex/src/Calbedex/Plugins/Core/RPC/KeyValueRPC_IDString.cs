/*
 * Mutable pair of a long key and a string value.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class KeyValueRPC_IDString
    {
        private long key;
        private string value;

        public long Key { get => key; set => key = value; }
        /// <summary>
        /// `this.` separates the field from the setter's value parameter.
        /// </summary>
        public string Value { get => value; set => this.value = value; }
    }
}
