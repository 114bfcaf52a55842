/*
 * Pairs a bool with an int, both set through the only constructor.
 */
namespace Calbedex.Plugins.Core.RPC.Models
{
    public class KeyValueBooleanNumber
    {
        private bool key;
        private int value;

        /// <summary>
        /// There is no parameterless constructor, so callers must supply both values.
        /// </summary>
        public KeyValueBooleanNumber(bool key, int value)
        {
            Key = key;
            Value = value;
        }


        public bool Key { get => key; set => key = value; }
        public int Value { get => value; set => this.value = value; }
    }
}
