/*
 * String key/value pair, used as metadata entries on uploaded location images.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class KeyValueShared
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
