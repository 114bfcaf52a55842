/*
 * Holds a dropdown for a box property: its value, selected and original keys, the selected entry
 * and all entries, each with key, display text, details, headline group, id and a disabled flag.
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

    public class BoxPropertyDropdownEntry
    {
        public string Key { get; set; }
        public string DisplayValue { get; set; }

        public string Details { get; set; }

        public int HeadlineGroupId { get; set; }

        public string HeadlineGroupName { get; set; }

        public string Id { get; set; }

        public bool IsDisabled { get; set; }
    }
}
