/*
 * Holds the values for one property-mapping dropdown, filled in by SetValue.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.Internal.RPC;

internal class PluginWeb_PropertyMappingDropdown
{
    public int PropertyMasterID;
    public string PropertyValue;
    public string SelectedValue;
    public bool AllowCustomValue;
    public List<string> Entries;

    /// <summary>
    /// Returns this so calls can chain. AllowCustomValue keeps its current value, and the entries
    /// list reference is stored, not copied.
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
