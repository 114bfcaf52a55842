using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    /// <summary>
    /// Boxcad Property - Dropdown Box model representation.
    /// </summary>
    public class BoxPropertyDropdown
    {
        /// <summary>
        /// Value, visible to user.
        /// </summary>
        private string calbedexValue;

        /// <summary>
        /// Key, selected by user.
        /// </summary>
        private string selectedKey;

        /// <summary>
        /// Key, original.
        /// </summary>
        private string originalKey;

        /// <summary>
        /// Value, visible to user.
        /// </summary>
        public string Value
        {
            get
            {
                return calbedexValue;
            }
            set
            {
                calbedexValue = value;
            }
        }

        
        /// <summary>
        /// Key, selected by user.
        /// </summary>
        public string SelectedKey
        {
            get
            {
                return selectedKey;
            }
            set
            {
                selectedKey = value;
            }
        }

        /// <summary>
        /// Key, original.
        /// </summary>
        public string OriginalKey
        {
            get
            {
                return originalKey;
            }
            set
            {
                originalKey = value;
            }
        }

        /// <summary>
        /// Entry, selected by user.
        /// </summary>
        private BoxPropertyDropdownEntry selectedEntry;

        /// <summary>
        /// Entry, selected by user.
        /// </summary>
        public BoxPropertyDropdownEntry SelectedEntry
        {
            get
            {
                return selectedEntry;
            }
            set
            {
                selectedEntry = value;
            }
        }

        /// <summary>
        /// Available entries.
        /// </summary>
        private List<BoxPropertyDropdownEntry> entries;

        /// <summary>
        /// Available entries.
        /// </summary>
        public List<BoxPropertyDropdownEntry> Entries
        {
            get
            {
                return entries;
            }
            set
            {
                entries = value;
            }
        }
    }
}
