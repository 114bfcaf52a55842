/*
 * Holds one property's mapping dropdown state. SetValue fills the id, value, entries and
 * selection, leaves AllowCustomValue unchanged, and returns the same instance so calls can be
 * chained.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_PropertyMappingDropdown
    {
        public EntityId PropertyMasterID;
        public string PropertyValue;
        public string SelectedValue;
        public bool AllowCustomValue;
        public List<string> Entries;

        public PluginWeb_PropertyMappingDropdown SetValue(EntityId id, string propertyValue, List<string> entries, string selectedValue = null)
        {
            PropertyMasterID = id;
            PropertyValue = propertyValue;
            Entries = entries;
            // When selectedValue is omitted, any earlier selection is overwritten with null.
            SelectedValue = selectedValue;

            return this;
        }
    }
}
