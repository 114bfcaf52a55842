/*
 * Describes one property-mapping dropdown as public fields that are filled in one call through
 * SetValue.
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
        /// Assigns four fields and returns the same instance for chaining; AllowCustomValue is left
        /// untouched, and entries is stored by reference, not copied.
        /// </summary>
        public PluginWeb_PropertyMappingDropdown SetValue(int id, string propertyValue, List<string> entries, string selectedValue = null)
        {
            this.PropertyMasterID = id;
            this.PropertyValue = propertyValue;
            this.Entries = entries;
            this.SelectedValue = selectedValue;

            return this;
        }
    }
}
