/*
 * Plain settable data for a dropdown's value, keys, selected entry and entries.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_Dropdown
    {
        public string Value { get; set; }

        public string SelectedKey { get; set; }

        public string OriginalKey { get; set; }

        public CAD_DropdownEntry SelectedEntry { get; set; }

        /// <summary>
        /// Not initialized, so null until assigned.
        /// </summary>
        public List<CAD_DropdownEntry> Entries { get; set; }
    }
}
