/*
 * Models a dropdown by its current value, its selected and original keys, its selected entry and
 * its list of entries. Each entry holds a key, display text, details and an id, all as strings.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_Dropdown
    {
        public string Value { get; set; }

        public string SelectedKey { get; set; }

        public string OriginalKey { get; set; }

        public Calbedex.Plugins.Core.RPC.CAD_DropdownEntry SelectedEntry { get; set; }

        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.CAD_DropdownEntry> Entries { get; set; }
    }

    public class CAD_DropdownEntry
    {
        public string Key { get; set; }

        public string DisplayValue { get; set; }

        public string Details { get; set; }

        public string Id { get; set; }
    }
}
