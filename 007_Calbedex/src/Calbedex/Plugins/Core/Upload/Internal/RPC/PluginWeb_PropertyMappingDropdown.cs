/*
 * Describes one dropdown used to map a property value, filled through the chainable SetValue call.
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
        /// Sets four fields and returns this same instance. AllowCustomValue is left unchanged, and
        /// omitting selectedValue resets SelectedValue to null.
        /// </summary>
        public PluginWeb_PropertyMappingDropdown SetValue(
            int id,
            string propertyValue,
            List<string> entries,
            string selectedValue = null)
        {
            PropertyMasterID = id;
            PropertyValue = propertyValue;
            Entries = entries;
            SelectedValue = selectedValue;
            return this;
        }
    }
}
