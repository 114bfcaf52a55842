/*
 * A dropdown entry for property mapping with public fields. SetValue fills four of them and
 * returns the same instance so calls can be chained.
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

        public PluginWeb_PropertyMappingDropdown SetValue(int id, string propertyValue, List<string> entries, string selectedValue = null)
        {
            this.PropertyMasterID = id;
            this.PropertyValue = propertyValue;
            this.Entries = entries;
            // AllowCustomValue is not touched here, so it keeps its earlier value, which is false
            // on a new instance.
            this.SelectedValue = selectedValue;
            return this;
        }
    }
}
