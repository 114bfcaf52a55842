using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC.Models
{
    /// <summary>
    /// A KeyValuePair with a boolean key and an integer value.
    /// </summary>
    public class KeyValueBooleanNumber
    {
        private bool key;
        private int value;

        /// <summary>
        /// Goes through the property setters, which only store the given values.
        /// </summary>
        public KeyValueBooleanNumber(bool key, int value)
        {
            this.Key = key;
            this.Value = value;
        }

        /// <summary>
        /// The key - a true or false value.
        /// </summary>
        public bool Key
        {
            get
            {
                return key;
            }

            set
            {
                key = value;
            }
        }

        /// <summary>
        /// A numeric value.
        /// </summary>
        public int Value
        {
            get
            {
                return value;
            }

            set
            {
                this.value = value;
            }
        }
    }
}
