/*
 * Models a dropdown as a current value, selected and original keys, the selected entry and the
 * list of entries. Each entry carries a key, display text, details and an id.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_Dropdown
    {
        string value;
        string selectedKey;
        string originalKey;
        CAD_DropdownEntry selectedEntry;
        List<CAD_DropdownEntry> entries;

        /// <summary>
        /// The field must be qualified with this, because inside the setter value names the
        /// incoming argument.
        /// </summary>
        public string Value { get => value; set => this.value = value; }
        public string SelectedKey { get => selectedKey; set => selectedKey = value; }
        public string OriginalKey { get => originalKey; set => originalKey = value; }
        public CAD_DropdownEntry SelectedEntry { get => selectedEntry; set => selectedEntry = value; }
        public List<CAD_DropdownEntry> Entries { get => entries; set => entries = value; }
    }

    public class CAD_DropdownEntry
    {
        string key;
        string displayValue;
        string details;
        string id;
        public string Key { get => key; set => key = value; }
        public string DisplayValue { get => displayValue; set => displayValue = value; }
        public string Details { get => details; set => details = value; }
        public string Id { get => id; set => id = value; }
    }
}
