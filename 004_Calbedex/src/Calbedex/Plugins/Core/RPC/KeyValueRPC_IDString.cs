namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// A key value pair - a standard dictionary object, but writeable to xml
    /// This pair is used for a key with an Calbedex ID and a string value
    /// </summary>
    public class KeyValueRPC_IDString
    {
        /// <summary>
        /// Key and value are typed apart: Key is an EntityId and Value is text.
        /// </summary>
        private EntityId key;
        private string value;

        public EntityId Key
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
