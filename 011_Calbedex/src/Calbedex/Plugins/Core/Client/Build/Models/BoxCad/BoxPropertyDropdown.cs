/*
 * Holds the state of one dropdown property: its value, the selected key and entry, the key it
 * started with, and the list of choices.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    public class BoxPropertyDropdown
    {
        public string Value { get; set; }

        public string SelectedKey { get; set; }

        public string OriginalKey { get; set; }

        public BoxPropertyDropdownEntry SelectedEntry { get; set; }

        public List<BoxPropertyDropdownEntry> Entries { get; set; }
    }
}
