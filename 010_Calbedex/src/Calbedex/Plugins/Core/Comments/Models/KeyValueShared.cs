/*
 * A plain string key and string value pair, used for LocationImage metadata.
 */
namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class KeyValueShared
    {
        public string Key;
        public string Value;
    }
}
