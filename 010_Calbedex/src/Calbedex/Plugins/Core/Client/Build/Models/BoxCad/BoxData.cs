/*
 * Plain data holders for a dropdown property: the dropdown keeps the current value, the selected
 * and original keys, the selected entry and the list of entries, and each entry carries a key,
 * display text, details, a headline group, an id and a disabled flag. Nothing here links
 * SelectedKey, SelectedEntry and Entries, so callers must keep them consistent.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad {
    public class BoxPropertyDropdown {
        private string _value_;
        private string _selectedKey_;
        private string _originalKey_;
        private BoxPropertyDropdownEntry _selectedEntry_;
        /// <summary>
        /// Starts null. Nothing here fills it or checks that SelectedEntry is one of its items.
        /// </summary>
        private List<BoxPropertyDropdownEntry> _entries_;

        public string Value { get => _value_; set => _value_ = value; }
        public string SelectedKey { get => _selectedKey_; set => _selectedKey_ = value; }
        /// <summary>
        /// Stored separately from SelectedKey; no code here compares the two.
        /// </summary>
        public string OriginalKey { get => _originalKey_; set => _originalKey_ = value; }
        public BoxPropertyDropdownEntry SelectedEntry { get => _selectedEntry_; set => _selectedEntry_ = value; }
        public List<BoxPropertyDropdownEntry> Entries { get => _entries_; set => _entries_ = value; }
    }

    public class BoxPropertyDropdownEntry {
        private string _key_;
        private string _displayValue_;
        private string _details_;
        /// <summary>
        /// Defaults to 0 when never set, and nothing here ties it to HeadlineGroupName.
        /// </summary>
        private int _headlineGroupId_;
        private string _headlineGroupName_;
        private string _id_;
        private bool _isDisabled_;

        public string Key { get => _key_; set => _key_ = value; }
        public string DisplayValue { get => _displayValue_; set => _displayValue_ = value; }
        public string Details { get => _details_; set => _details_ = value; }
        public int HeadlineGroupId { get => _headlineGroupId_; set => _headlineGroupId_ = value; }
        public string HeadlineGroupName { get => _headlineGroupName_; set => _headlineGroupName_ = value; }
        public string Id { get => _id_; set => _id_ = value; }
        public bool IsDisabled { get => _isDisabled_; set => _isDisabled_ = value; }
    }
}
