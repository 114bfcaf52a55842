/*
 * Holds a dropdown for mapping one property: its id, current value, entry list, chosen value and a
 * flag for custom values.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_PropertyMappingDropdown
    {
        public Identifier2 PropertyMasterID;
        public string PropertyValue;

        public string SelectedValue;
        public bool AllowCustomValue;
        public List<string> Entries;

        /// <summary>
        /// Sets four fields, clearing SelectedValue when none is passed, leaves AllowCustomValue
        /// unchanged, and returns this so calls can be chained.
        /// </summary>
        public PluginWeb_PropertyMappingDropdown SetValue(Identifier2 id, string propertyValue, List<string> entries, string selectedValue = null)
        {
            PropertyMasterID = id;
            PropertyValue = propertyValue;
            Entries = entries;
            SelectedValue = selectedValue;
            return this;
        }
    }
}
