using System.Collections.Generic;
using Newtonsoft.Json;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// A class representing a dropdown value for CAD Box properties or File properties like asset type or status
    /// </summary>
    public class CAD_Dropdown
    {
        /// <summary>
        /// Kept apart from SelectedKey so the text written to the model can differ from the entry
        /// key.
        /// </summary>
        private string value;
        private string selectedKey;
        /// <summary>
        /// Keys cannot change, so this keeps the key as first loaded while SelectedKey may move to
        /// a newly added entry.
        /// </summary>
        private string originalKey;
        private CAD_DropdownEntry selectedEntry;
        private List<CAD_DropdownEntry> entries;

        /// <summary>
        /// The value of the property to export to the Revit model
        /// </summary>
        public string Value
        {
            get
            {
                return value;
            }

            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// The selected key for the dropdown value - a value that can be written to a Revit model and be used to select the a dropdown entry in Calbedex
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
        /// The original key of the value - When adding new entries, we need to know what the original key/value was - you cannot change the keys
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
        /// The selected CAD_dropdown entry
        /// </summary>
        public CAD_DropdownEntry SelectedEntry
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
        /// The entries of the dropdown - note that this also includes the key that maps the entry to a given Calbedex asset type or status code
        /// </summary>
        public List<CAD_DropdownEntry> Entries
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
