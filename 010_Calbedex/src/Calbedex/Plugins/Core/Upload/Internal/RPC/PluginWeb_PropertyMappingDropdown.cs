/*
 * Describes a property-mapping dropdown, with its entries, current value and chosen value, filled
 * in by one chained setter.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.Internal.RPC
{
    internal class PluginWeb_PropertyMappingDropdown
    {
        public int PropertyMasterID;
        public string PropertyValue;
        public string SelectedValue;
        public bool AllowCustomValue;
        public List<string> Entries; 
        /// <summary>
        /// Sets four fields and returns the same instance so calls can be chained; AllowCustomValue
        /// is left as it was, and the caller's list is stored by reference.
        /// </summary>
        public PluginWeb_PropertyMappingDropdown SetValue(int id, string propertyValue, List<string> entries, string selectedValue = null)
        {
            PropertyMasterID = id;
            PropertyValue = propertyValue;
            Entries = entries;
            SelectedValue = selectedValue;

            return this;
        }
    }
}
