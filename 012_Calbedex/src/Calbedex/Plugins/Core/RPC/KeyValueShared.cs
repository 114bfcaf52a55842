/*
 * A mutable pair of a string key and a string value, both null until set. No uniqueness or
 * non-empty rule is enforced when many pairs sit in one list.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class KeyValueShared
    {
        private string _key;
        private string _value;

        public string Key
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
