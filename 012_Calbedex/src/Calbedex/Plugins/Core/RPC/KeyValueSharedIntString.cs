/*
 * Pairs an int key with a string value. An unset key reads 0, so a key of 0 cannot be told apart
 * from one that was never assigned.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class KeyValueSharedIntString
    {
        private int _key;
        private string _value;

        public int Key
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
