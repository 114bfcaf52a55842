/*
 * A mutable dropdown model whose fields are public. SetValue fills most of them in one call.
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
        /// Returns the same instance so that calls can be chained. AllowCustomValue is left
        /// untouched, and the caller's entries list is stored by reference.
        /// </summary>
        public PluginWeb_PropertyMappingDropdown SetValue(int id, string propertyValue,
            List<string> entries, string selectedValue = null)
        {
            PropertyMasterID = id;
            PropertyValue = propertyValue;
            Entries = entries;
            SelectedValue = selectedValue;
            return this;
        }
    }
}
