/*
 * Pairs a string key with a string value through two read-write properties, each storing straight
 * into its own field.
 */
namespace Calbedex.Plugins.Core.RPC 
{
    public class KeyValueStringString
    {
        /// <summary>
        /// Null until set; null or empty values are stored as given.
        /// </summary>
        private string keyText;
        public string Key
        {
            get
            {
                return keyText;
            }
            set
            {
                keyText = value;
            }
        }
        private string valueText;
        public string Value
        {
            get
            {
                return valueText;
            }
            set
            {
                valueText = value;
            }
        }
    }
}
