/*
 * Holds a dropdown's state: the entries, the selected key and entry, the original key and a free
 * Value string. Nothing links SelectedKey to SelectedEntry or to Entries.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_Dropdown
    {
        private string value;
        private string selectedKey;
        private string originalKey;
        private CAD_DropdownEntry selectedEntry;
        private List<CAD_DropdownEntry> entries;

        /// <summary>
        /// `this.value` is required because the field and the setter's implicit parameter share the
        /// name value.
        /// </summary>
        public string Value { get => value; set => this.value = value; }
        public string SelectedKey { get => selectedKey; set => selectedKey = value; }
        public string OriginalKey { get => originalKey; set => originalKey = value; }
        public CAD_DropdownEntry SelectedEntry { get => selectedEntry; set => selectedEntry = value; }
        public List<CAD_DropdownEntry> Entries { get => entries; set => entries = value; }
    }
}
