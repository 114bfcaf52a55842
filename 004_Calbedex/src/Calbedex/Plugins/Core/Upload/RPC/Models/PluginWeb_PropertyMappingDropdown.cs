/*
 * Holds one property mapping's dropdown state: the property id, current value, options and
 * selection.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_PropertyMappingDropdown
{
    public EntityId PropertyMasterID;
    public string PropertyValue;
    public string? SelectedValue;
    public bool AllowCustomValue;
    public List<string> Entries;

    /// <summary>
    /// Sets every field except AllowCustomValue and returns the same instance for chaining. The
    /// list is stored by reference, and SelectedValue resets to null when omitted.
    /// </summary>
    public PluginWeb_PropertyMappingDropdown SetValue(EntityId id, string propertyValue, List<string> entries,
        string? selectedValue = null)
    {
        PropertyMasterID = id;
        PropertyValue = propertyValue;
        Entries = entries;
        SelectedValue = selectedValue;
        return this;
    }
}
