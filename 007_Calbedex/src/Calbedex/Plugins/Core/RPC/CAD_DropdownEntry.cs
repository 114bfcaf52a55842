/*
 * One dropdown option: a key, display text, details and an ID. The ID is stored as a string rather
 * than a number.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_DropdownEntry
    {
        private string key;
        private string displayValue;
        private string details;
        private string id;

        public string Key { get => key; set => key = value; }
        public string DisplayValue { get => displayValue; set => displayValue = value; }
        public string Details { get => details; set => details = value; }
        public string Id { get => id; set => id = value; }
    }
}
