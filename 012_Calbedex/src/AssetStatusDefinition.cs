/*
 * Defines the enum-type status property, which is backed by a dropdown and stored under the fixed
 * definition master id set in the static constructor. A file gets its selected entry in one of two
 * ways: AssignPropertyValues takes it from the box's SelectedStatusId, and TrySetPropertyValue
 * takes an explicit key. Both paths write SelectedEntry, SelectedKey and TextValue together. The
 * static helpers read that selection back for any file, and GetFileValue returns its display
 * value.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed partial class AssetStatusDefinition : PluginPropertyBase
{
    /// <summary>
    /// The static readers and GetDefinitionMasterId all use this id, so they all look up the same
    /// property on a file.
    /// </summary>
    private static readonly EntityId dropdownDefinitionMasterId;

    static AssetStatusDefinition()
    {
        dropdownDefinitionMasterId = (EntityId) (-988L);
    }

    public override string GetPropertyName() => name;
    public override EntityId GetDefinitionMasterId() => dropdownDefinitionMasterId;
    public override PropertyTypeEnum GetPropertyType() => PropertyTypeEnum.Enum;

    public override List<AssetType> GetRequiredForAssetTypes() => new List<AssetType>
    {
        AssetType.Model,
        AssetType.IFC,
        AssetType.Drawing,
        AssetType.View
    };

    public override int GetMaxLength() => 200;
    public override int GetMaxValue() => 5;
    public override bool IsVisible() => true;

    /// <summary>
    /// Every step of the chain is null-conditional, so a null file, a file without this property or
    /// a dropdown with no selected entry yields null rather than an exception.
    /// </summary>
    public static string GetEntryKey(PluginWeb_File file)
    {
        var property = file?.GetPropertyIfExists(dropdownDefinitionMasterId);
        return property?.DropdownValue?.SelectedEntry?.Key;
    }

    public static string GetEntryDisplayValue(PluginWeb_File file)
    {
        var property = file?.GetPropertyIfExists(dropdownDefinitionMasterId);
        return property?.DropdownValue?.SelectedEntry?.DisplayValue;
    }

    /// <summary>
    /// Files without this property or without a SelectedStatusId are skipped. The id is turned into
    /// a string and matched against entry keys, so id 3 selects the entry whose Key is "3", and an
    /// id with no matching entry leaves the current selection untouched.
    /// </summary>
    public override void AssignPropertyValues(UploadContext context, List<PluginWeb_File> files)
    {
        foreach (var file in files)
        {
            // aktuelle (zwischengespeicherte) eigene Property holen
            var status = GetProperty(file);

            if (status == null)
                continue;

            if (file.BoxData?.SelectedStatusId is null)
                continue;

            // SelectedStatusId aus der BoxData
            var selEntry = file.BoxData.StatusDropdown?.Entries.Find(e => e.Key == file.BoxData.SelectedStatusId.Value.ToString());

            // Box-Status ist existent und bekannt
            if (selEntry != null)
            {
                status.DropdownValue.SelectedEntry = selEntry;
                status.DropdownValue.SelectedKey = selEntry.Key;
                status.TextValue = selEntry.DisplayValue;
            }
        }
    }

    public override PluginWeb_Property InitPropertyForFirstTimeCreation()
    {
        // The new dropdown starts with defaultStatusEntries and no selected entry, so TextValue
        // stays null until a status is assigned.
        var dropdown = new CAD_Dropdown();
        dropdown.Entries = defaultStatusEntries;

        return new PluginWeb_Property
        {
            PropertyName = GetPropertyName(),
            RequiredForAssetTypes = AssetTypeConverter.ToRpcAssetTypes(GetRequiredForAssetTypes()),
            PropertyDefinitionMasterID = GetDefinitionMasterId(),
            PropertyType = GetPropertyType(),
            DropdownValue = dropdown,
            TextValue = null
        };
    }

    public override bool TryGetFileValue(UploadContext context, PluginWeb_File file, out string error)
    {
        error = string.Empty;
        return true;
    }

    public override bool IsFolderApplicable(List<PluginWeb_Folder> folders, PluginWeb_File file) => true;

    public override string GetFileValue(PluginWeb_File file) => GetEntryDisplayValue(file);

    public override bool CanApply(UploadContext context) => FeatureFlags.IsStatusEnabled();

    protected override bool TrySetPropertyValue(UploadContext context, PluginWeb_File file, PluginWeb_Property property, object valueObj, ref string error)
    {
        if (property == null)
        {
            error = StringTable.Get(-1556178340);
            return false;
        }

        // The raw value is compared as text, so an int 2 finds the entry keyed "2". A key that is
        // not among the entries fails with a formatted error that includes the value.
        var value = Convert.ToString(valueObj);

        //convert value to a dropdown entry
        var selEntry = property.DropdownValue.Entries.Find(entry => entry.Key == value);

        if (selEntry == null)
        {
            error = string.Format(StringTable.Get(-1556178309), valueObj);
            return false;
        }

        property.DropdownValue.SelectedEntry = selEntry;
        property.DropdownValue.SelectedKey = selEntry.Key;
        property.TextValue = selEntry.DisplayValue;
        return true;
    }

    public override bool ValidateFiles(UploadContext context, List<PluginWeb_File> files) => true;
}
