/*
 * Carries one property's value, its candidate entries and a selected value for a mapping dropdown,
 * with no logic beyond setting them together.
 */
using Calbedex.Plugins.Core.Client.Build.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_PropertyMappingDropdown
    {
        public BuildingModelId PropertyMasterID;
        public string PropertyValue;
        public string SelectedValue;
        public bool AllowCustomValue;
        public List<string> Entries;

        /// <summary>
        /// Returns this so calls can chain. The entries list is stored by reference, selectedValue
        /// falls back to null, and AllowCustomValue is left unchanged.
        /// </summary>
        public PluginWeb_PropertyMappingDropdown SetValue(BuildingModelId id, string propertyValue, List<string> entries, string selectedValue = null)
        {
            PropertyMasterID = id;
            PropertyValue = propertyValue;
            Entries = entries;
            SelectedValue = selectedValue;
            return this;
        }
    }
}
