/*
 * Holds a dropdown's state: a free-text value, the selected and original keys, the selected entry
 * object and the list of entries. None of these are kept consistent with each other. Setting
 * SelectedKey does not update SelectedEntry, and neither one is checked to be in Entries.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_Dropdown
    {
        private string _value;
        private string _selectedKey;
        private string _originalKey;
        private CAD_DropdownEntry _selectedEntry;
        private List<CAD_DropdownEntry> _entries;

        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
            }
        }

        public string SelectedKey
        {
            get
            {
                return _selectedKey;
            }

            set
            {
                _selectedKey = value;
            }
        }

        /// <summary>
        /// OriginalKey is only stored; nothing here compares it with SelectedKey or resets it.
        /// </summary>
        public string OriginalKey
        {
            get
            {
                return _originalKey;
            }

            set
            {
                _originalKey = value;
            }
        }

        public CAD_DropdownEntry SelectedEntry
        {
            get
            {
                return _selectedEntry;
            }

            set
            {
                _selectedEntry = value;
            }
        }

        public List<CAD_DropdownEntry> Entries
        {
            get
            {
                return _entries;
            }

            set
            {
                _entries = value;
            }
        }
    }
}
