namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// int-string key value pair
    /// </summary>
    public class KeyValueSharedIntString
    {
        private int key;
        private string value;

        /// <summary>
        /// The key
        /// </summary>
        public int Key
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
