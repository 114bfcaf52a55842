/*
 * Holds a dropdown used to map one property value: the property's master ID, its current value,
 * the allowed entries and the chosen one.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_PropertyMappingDropdown
    {
        public RecordId PropertyMasterID;
        public string PropertyValue;
        public string SelectedValue;
        public bool AllowCustomValue;
        public List<String> Entries;
        /// <summary>
        /// Sets all four data fields in one call and returns the same instance, so calls can be
        /// chained. AllowCustomValue is left unchanged.
        /// </summary>
        public PluginWeb_PropertyMappingDropdown SetValue(RecordId id, string propertyValue, List<string> entries, string selectedValue = null)
        {
            PropertyMasterID = id;
            PropertyValue = propertyValue;
            Entries = entries;
            SelectedValue = selectedValue;
            return this;
        }
    }
}
