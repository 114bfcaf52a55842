namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// KeyValue class for string names and values to allow sharing of data structures across single model versions and plugin versions
    /// </summary>
    public class KeyValueShared
    {
        /// <summary>
        /// Both parts start null; an unset pair has a null key, not an empty one.
        /// </summary>
        private string key;
        private string value;

        /// <summary>
        /// The key of the key value pair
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
        /// The value of the key value pair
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
