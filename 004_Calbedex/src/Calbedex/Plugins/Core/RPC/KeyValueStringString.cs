namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// KeyValue string string pair
    /// </summary>
    public class KeyValueStringString
    {
        private string key;
        private string value;

        /// <summary>
        /// The key
        /// </summary>
        public string Key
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
        /// The value
        /// </summary>
        public string Value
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
