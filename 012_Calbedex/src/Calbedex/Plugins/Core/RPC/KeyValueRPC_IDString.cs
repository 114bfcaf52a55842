/*
 * Pairs an EntityId key with a string value, as used in CAD_BoxFile.SelectableStatusKeyValues. The
 * key is not nullable and holds EntityId's default until set.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class KeyValueRPC_IDString
    {
        private EntityId _key;
        private string _value;

        public EntityId Key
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

        public string Value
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
