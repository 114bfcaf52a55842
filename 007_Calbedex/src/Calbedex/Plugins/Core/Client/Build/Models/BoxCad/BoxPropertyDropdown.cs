/*
 * Holds the state of one dropdown-style box property: the entries to pick from, the key and entry
 * now selected, the key it started with, and a free Value string. Every member is a plain get/set
 * pair with no checks, so the class itself never ties SelectedKey to SelectedEntry or to Entries.
 */
namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    using System.Collections.Generic;

    public class BoxPropertyDropdown
    {
        private string value;

        private string selectedKey;

        private string originalKey;

        private BoxPropertyDropdownEntry selectedEntry;

        private List<BoxPropertyDropdownEntry> entries;

        public string Value
        {
            get => this.value;
            set => this.value = value;
        }

        public string SelectedKey
        {
            get => this.selectedKey;
            set => this.selectedKey = value;
        }

        public string OriginalKey
        {
            get => this.originalKey;
            set => this.originalKey = value;
        }

        public BoxPropertyDropdownEntry SelectedEntry
        {
            get => this.selectedEntry;
            set => this.selectedEntry = value;
        }

        public List<BoxPropertyDropdownEntry> Entries
        {
            get => this.entries;
            set => this.entries = value;
        }
    }
}
