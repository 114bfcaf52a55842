/*
 * Pairs a bool key with an int value; both are set at construction and can be changed later
 * through the setters.
 */
namespace Calbedex.Plugins.Core.RPC.Models
{
    public class KeyValueBooleanNumber
    {
        private bool _key;
        private int _value;

        /// <summary>
        /// Declaring this constructor removes the implicit parameterless one, so every instance
        /// must be created with both values.
        /// </summary>
        public KeyValueBooleanNumber(bool key, int value)
        {
            Key = key;
            Value = value;
        }

        public bool Key
        {
            get
            {
                return _key;
            }

            set
            {
                _key = value;
            }
        }

        public int Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
            }
        }
    }
}
