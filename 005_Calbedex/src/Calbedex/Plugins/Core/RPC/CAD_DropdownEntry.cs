/*
 * One selectable dropdown item with a key, a display value, details and an id, all strings that
 * stay null until set.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_DropdownEntry
    {
        string key;
        public string Key { get => key; set => this.key = value; }
        string displayValue;
        public string DisplayValue { get => displayValue; set => displayValue = value; }
        string details;
        public string Details { get => details; set => details = value; }
        string id;
        public string Id { get => id; set => id = value; }
    }
}
