/*
 * Builds a property model from a project definition and value pair, turns it into a
 * PropertyValueBoxCAD, copies settings between instances and clears the held value. From takes the
 * name, type, editability, ID and supported views from the definition, and the text and date from
 * the value. CreateBoxPropertyDropdown builds the dropdown entries from the definition's custom
 * fields and selects the one matching the value. ToBoxCADProperty then passes these fields to the
 * target through its setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

public class PluginWeb_Property
{
  public string PropertyName { get; set; }

  public bool IsRequired { get; set; }

  public bool IsEditable { get; set; }

  public bool DoubleClickToEdit { get; set; }

  public EntityId PropertyDefinitionMasterID { get; set; }

  public PropertyDataType PropertyType { get; set; }

  public string TextValue { get; set; }

  public DateTime? DateTimeValue { get; set; }

  public BoxPropertyDropdown DropdownValue { get; set; }

  public List<ViewKind> RequiredForAssetTypes { get; set; }

  public bool IsFontSubtle;

  public string EditableReason { get; set; }

  public string AdditionalText { get; set; }

  private static BoxPropertyDropdown CreateBoxPropertyDropdown(
    IProjectDetails propertyDefinition,
    IProjectSummary propertyValue)
  {
    // Entries is null when the definition or its custom field list is null; each custom field key
    // serves as both Key and Id, and its value becomes DisplayValue.
    BoxPropertyDropdown dropdown = new BoxPropertyDropdown()
    {
      Entries = propertyDefinition?.GetCustomFields()?.Select<KeyValueStringString, BoxPropertyDropdownEntry>((Func<KeyValueStringString, BoxPropertyDropdownEntry>) (e => new BoxPropertyDropdownEntry()
      {
        Key = e.Key,
        DisplayValue = e.Value,
        Id = e.Key
      })).ToList<BoxPropertyDropdownEntry>()
    };
    // The match compares entry keys with the value's metadata entry key; with no value, no entries
    // or no match, SelectedEntry stays null, and so does SelectedKey on the next line.
    dropdown.SelectedEntry = propertyValue != null ? dropdown.Entries?.FirstOrDefault<BoxPropertyDropdownEntry>((Func<BoxPropertyDropdownEntry, bool>) (e => e?.Key == propertyValue.GetMetadataEntry()?.Key)) : (BoxPropertyDropdownEntry) null;
    dropdown.SelectedKey = dropdown.SelectedEntry?.Key;
    return dropdown;
  }

  /// <summary>
  /// Either argument may be null: with no definition the name and supported views are null, the ID
  /// is the default and the type falls back to Text.
  /// </summary>
  public static PluginWeb_Property From(
    IProjectDetails propertyDefinition,
    IProjectSummary propertyValue)
  {
    // IsEditable is true when the definition is not locked or there is no definition; IsRequired
    // always starts false.
    return new PluginWeb_Property()
    {
      PropertyName = propertyDefinition?.GetProjectId(),
      IsEditable = propertyDefinition == null || !propertyDefinition.IsLocked(),
      PropertyDefinitionMasterID = propertyDefinition != null ? propertyDefinition.GetCurrentUserId() : default (EntityId),
      PropertyType = propertyDefinition != null ? (PropertyDataType) propertyDefinition.GetPermissions() : PropertyDataType.Text,
      TextValue = propertyValue?.GetProjectName(),
      DateTimeValue = propertyValue?.GetLastModified(),
      DropdownValue = PluginWeb_Property.CreateBoxPropertyDropdown(propertyDefinition, propertyValue),
      RequiredForAssetTypes = propertyDefinition?.GetSupportedViews(),
      EditableReason = string.Empty,
      IsRequired = false
    };
  }

  public static PropertyValueBoxCAD ToBoxCADProperty(PluginWeb_Property pluginProperty)
  {
    PropertyValueBoxCAD propertyValue = new PropertyValueBoxCAD();
    propertyValue.SetPropertyDefinitionMasterID(pluginProperty.PropertyDefinitionMasterID);
    propertyValue.SetPropertyName(pluginProperty.PropertyName);
    propertyValue.SetPropertyType(pluginProperty.PropertyType);
    // Only the display strings go across as the entry list, and a missing dropdown or entry list
    // gives an empty list rather than null.
    propertyValue.SetDropdownEntries(pluginProperty.DropdownValue?.Entries?.Select<BoxPropertyDropdownEntry, string>((Func<BoxPropertyDropdownEntry, string>) (e => e.DisplayValue))?.ToList<string>() ?? new List<string>());
    propertyValue.SetDateTimeValue(pluginProperty.DateTimeValue);
    propertyValue.SetDropdownValue(pluginProperty.DropdownValue);
    propertyValue.SetTextValue(pluginProperty.TextValue);
    return propertyValue;
  }

  /// <summary>
  /// Name, text, date, dropdown, IsFontSubtle and AdditionalText are not copied, so the target
  /// keeps its own value and name.
  /// </summary>
  public static void CopySharedValues(PluginWeb_Property from, PluginWeb_Property to)
  {
    to.EditableReason = from.EditableReason;
    to.IsEditable = from.IsEditable;
    to.DoubleClickToEdit = from.DoubleClickToEdit;
    to.PropertyDefinitionMasterID = from.PropertyDefinitionMasterID;
    to.PropertyType = from.PropertyType;
    to.RequiredForAssetTypes = from.RequiredForAssetTypes;
    to.IsRequired = from.IsRequired;
  }

  /// <summary>
  /// Only the held value and selection are reset; the dropdown's entry list stays, so the same
  /// options remain available for a new choice.
  /// </summary>
  public void ClearValue()
  {
    this.TextValue = (string) null;
    this.DateTimeValue = new DateTime?();
    if (this.DropdownValue == null)
      return;
    this.DropdownValue.SelectedEntry = (BoxPropertyDropdownEntry) null;
    this.DropdownValue.SelectedKey = (string) null;
  }

  public EntityId GetProperty() => this.PropertyDefinitionMasterID;
}
