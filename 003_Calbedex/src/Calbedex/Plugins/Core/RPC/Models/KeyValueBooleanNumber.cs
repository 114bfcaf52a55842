/*
 * Bool-to-int pair whose constructor sets both parts; the properties remain settable afterwards.
 */
namespace Calbedex.Plugins.Core.RPC.Models
{
    public class KeyValueBooleanNumber
    {
        public KeyValueBooleanNumber(bool key, int value)
        {
            Key = key;
            Value = value;
        }
        public bool Key { get; set; }
        public int Value { get; set; }
    }
}
