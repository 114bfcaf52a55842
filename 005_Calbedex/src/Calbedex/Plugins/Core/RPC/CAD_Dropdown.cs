/*
 * Holds a dropdown's entries, its current value and its selected and original keys, and nothing
 * here keeps SelectedEntry, SelectedKey and Entries in step.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_Dropdown
    {
        string value;
        /// <summary>
        /// In the getter, value means the field, but in the setter it means the incoming argument,
        /// so the setter must write this.value.
        /// </summary>
        public string Value { get => value; set => this.value = value; }
        string selectedKey;
        public string SelectedKey { get => selectedKey; set => selectedKey = value; }
        string originalKey;
        public string OriginalKey { get => originalKey; set => originalKey = value; }
        CAD_DropdownEntry selectedEntry;
        public CAD_DropdownEntry SelectedEntry { get => selectedEntry; set => selectedEntry = value; }
        List<CAD_DropdownEntry> entries;
        public List<CAD_DropdownEntry> Entries { get => entries; set => entries = value; }
    }
}
