/*
 * Holds a property ID, its value, a list of entry strings and a selected value for a mapping
 * dropdown, with a setter that fills them in one call.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_PropertyMappingDropdown
{
  public EntityId PropertyMasterID;
  public string PropertyValue;
  public string SelectedValue;
  public bool AllowCustomValue;
  public List<string> Entries;

  /// <summary>
  /// Sets every field except AllowCustomValue and returns this instance for chaining; omitting
  /// selectedValue resets it to null.
  /// </summary>
  public PluginWeb_PropertyMappingDropdown SetValue(
    EntityId id,
    string propertyValue,
    List<string> entries,
    string selectedValue = null)
  {
    this.PropertyMasterID = id;
    this.PropertyValue = propertyValue;
    this.Entries = entries;
    this.SelectedValue = selectedValue;
    return this;
  }
}
