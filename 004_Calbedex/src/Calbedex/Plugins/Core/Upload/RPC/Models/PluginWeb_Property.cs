/*
 * Builds an editable property row from a file mapping definition and a file version, and turns
 * such a row into a BoxProperty. From reads the row's name, id, type, text, date and dropdown from
 * the two inputs, and CreateBoxPropertyDropdown builds the option list and the current selection.
 * ToBoxCADProperty maps a row's fields back onto BoxProperty. CopySharedValues moves
 * definition-level settings from one row to another without touching values, and ClearValue blanks
 * the values but keeps the options.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

public class PluginWeb_Property
{
    /// <summary>
    /// Either argument may be null: with no definition the name and asset types are null, the id is
    /// default and the type falls back to Text, and with no version the text and date stay null.
    /// </summary>
    public static PluginWeb_Property From(
        IFileMappingContext propertyDefinition,
        IFileVersionInfo propertyValue)
    {
        return new PluginWeb_Property
        {
            PropertyName = propertyDefinition?.GetDisplayName(),
            IsEditable = propertyDefinition?.IsMapped() ?? true,
            PropertyDefinitionMasterID = propertyDefinition != null ? propertyDefinition.GetId() : default,
            PropertyType = propertyDefinition != null ? (PropertyValueKind)propertyDefinition.GetSourceType() : PropertyValueKind.Text,
            TextValue = propertyValue?.GetVersionLabel(),
            DateTimeValue = propertyValue?.GetUploadDate(),
            DropdownValue = CreateBoxPropertyDropdown(propertyDefinition, propertyValue),
            RequiredForAssetTypes = propertyDefinition?.GetFileItems(),
            EditableReason = string.Empty,
            IsRequired = false
        };
    }

    /// <summary>
    /// Never returns null, even with no definition. Each entry takes the source key as both Key and
    /// Id, and Entries stays null when there are no key values.
    /// </summary>
    private static Core.Client.Build.Models.BoxCad.BoxPropertyDropdown? CreateBoxPropertyDropdown(
        IFileMappingContext? propertyDefinition, IFileVersionInfo? propertyValue)
    {
        var dropdown = new Core.Client.Build.Models.BoxCad.BoxPropertyDropdown
        {
            Entries = propertyDefinition?.GetKeyValues()?.Select(e =>
                new Core.Client.Build.Models.BoxCad.BoxPropertyDropdownEntry
                    { Key = e.Key, DisplayValue = e.Value, Id = e.Key }).ToList()
        };
        // The first entry whose key equals the version's metadata key is selected, so duplicate
        // keys resolve to the earliest. If the metadata is null, an entry with a null key matches.
        dropdown.SelectedEntry = propertyValue != null
            ? dropdown.Entries?.FirstOrDefault(e => e?.Key == propertyValue.GetMetadata()?.Key)
            : null;
        dropdown.SelectedKey = dropdown.SelectedEntry?.Key;
        return dropdown;
    }

    /// <summary>
    /// Values become the dropdown's display strings, or an empty list when there is no dropdown or
    /// no entries. The date goes to Mapping_Model_Property_Value and the text to Value.
    /// </summary>
    public static BoxProperty ToBoxCADProperty(
        PluginWeb_Property pluginProperty)
    {
        return new BoxProperty
        {
            Mapping_Model_Property_Master_ID = pluginProperty.PropertyDefinitionMasterID,
            Mapping_Model_Property_Name = pluginProperty.PropertyName,
            Mapping_Model_Property_Type = pluginProperty.PropertyType,
            Mapping_Model_Values = pluginProperty.DropdownValue?.Entries?.Select(e => e.DisplayValue).ToList() ??
                                   [],
            Mapping_Model_Property_Value = pluginProperty.DateTimeValue,
            Mapping_Entry_If_Value = pluginProperty.DropdownValue,
            Value = pluginProperty.TextValue
        };
    }

    /// <summary>
    /// The name, text, date, dropdown, AdditionalText and IsFontSubtle are not copied, so the
    /// target keeps its own values.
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
    /// Only the selection is cleared. The dropdown entries and all definition settings stay, so the
    /// row can be refilled.
    /// </summary>
    public void ClearValue()
    {
        TextValue = null;
        DateTimeValue = null;
        if (DropdownValue != null)
        {
            DropdownValue.SelectedEntry = null;
            DropdownValue.SelectedKey = null;
        }
    }

    public string? PropertyName { get; set; }
    public bool IsRequired { get; set; }
    public bool IsEditable { get; set; }
    public bool DoubleClickToEdit { get; set; }
    public bool IsFontSubtle;
    public EntityId PropertyDefinitionMasterID { get; set; }
    public PropertyValueKind PropertyType { get; set; }
    public string? TextValue { get; set; }
    public DateTime? DateTimeValue { get; set; }
    public Core.Client.Build.Models.BoxCad.BoxPropertyDropdown? DropdownValue { get; set; }
    public List<ViewKind>? RequiredForAssetTypes { get; set; }
    public string? EditableReason { get; set; }
    public string? AdditionalText { get; set; }

    public EntityId GetProperty()
    {
        return PropertyDefinitionMasterID;
    }
}
