/*
 * Plain data holders for a dropdown-style property. One object carries the current value, the
 * selected and original keys, the selected entry and the entry list. Each entry carries its key,
 * display text, details, headline group and a disabled flag.
 */
namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    public class BoxPropertyDropdown
    {
        public string Value { get; set; }

        public string SelectedKey { get; set; }

        public string OriginalKey { get; set; }

        public BoxPropertyDropdownEntry SelectedEntry { get; set; }

        public System.Collections.Generic.List<BoxPropertyDropdownEntry> Entries { get; set; }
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
