/*
 * Supplies the free-text "Title" property for drawing, view, model and IFC files.
 * PopulateFileTitles loads stored values once for the whole upload. A drawing takes its stored
 * value when both key and value are present; every other file takes file.Title. Every write path
 * sets file.Title and TextValue together. AdditionalText shows the normalized CAD name or BIM
 * title whenever it differs from the title. Model files accept edits without changing anything.
 */
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class TitlePropertyPlugin : PluginPropertyBase
{
    public override string GetPropertyName() { return ResourceText.Translate("Title"); }
    public override EntityId GetPropertyDefinitionId() { return (EntityId)(-987L); }
    public override List<AssetType> GetRequiredAssetTypes() { return new List<AssetType> { AssetType.Drawing, AssetType.View, AssetType.Model, AssetType.IFC }; }
    public override int GetColumnWidth() { return 225; }
    public override int GetMinimumCount() { return 1; }
    public override bool IsEnabled() { return true; }
    public override PropertyTypeEnum GetPropertyType() { return PropertyTypeEnum.Text; }
    public override string GetPropertyDescription() { return ResourceText.Translate("Calbedex name or IFC title"); }

    public override PluginWeb_Property CreateProperty()
    {
        PluginWeb_Property property = new PluginWeb_Property();
        property.PropertyName = GetPropertyName();
        property.RequiredForAssetTypes = AssetTypeConverter.Convert(GetRequiredAssetTypes());
        property.PropertyDefinitionMasterID = GetPropertyDefinitionId();
        property.PropertyType = GetPropertyType();
        property.TextValue = null;
        property.DropdownValue = null;
        return property;
    }

    public override bool CanHandleProject(UploadContext project) { return true; }

    /// <summary>
    /// Always returns false with an empty error.
    /// </summary>
    public override bool TryGetFileValue(UploadContext project, PluginWeb_File file, out string error)
    {
        error = string.Empty;
        return false;
    }

    /// <summary>
    /// Reports every file as not included.
    /// </summary>
    public override bool IsFileIncluded(List<PluginWeb_Folder> folders, PluginWeb_File file) { return false; }

    public override void PopulateFileTitles(UploadContext project, List<PluginWeb_File> files)
    {
        // Loaded once for all files and then looked up per file by NativeFileGuid.
        List<KeyValueStringString> importedFileGuids = ExternalValueLoader.LoadValues(project, GetPropertyDefinitionId(), files);
        foreach (PluginWeb_File file in files)
        {
            PluginWeb_Property p = GetPropertyFromFile(file);
            if (p == null)
            {
                continue;
            }

            try
            {
                KeyValueStringString guiDs = importedFileGuids.Find(x => x.Key == file.NativeFileGuid);
                // The stored value also overwrites file.Title, so later reads of the title agree
                // with the property text.
                if (!string.IsNullOrEmpty(guiDs?.Key) && !string.IsNullOrEmpty(guiDs?.Value) && file.IsDrawing())
                {
                    p.TextValue = guiDs.Value;
                    file.Title = guiDs.Value;
                }
                else
                {
                    p.TextValue = file.Title;
                }
                // Computed from file.Title after any overwrite above.
                p.AdditionalText = GetAdditionalBoundFileTextValue(file.Title, file.NativeCadName, file.ExistingBimTitle);
            }
            catch (Exception ex)
            {
                // A failure on one file is logged and the loop moves on to the remaining files.
                Logger.Error("tMs3ds1dg5wCXyzsS-ItBZ4Nts", ex);
            }
        }
    }

    /// <summary>
    /// Compares both values after normalizing them. It returns the normalized reference (BIM title
    /// when the flag is on, else CAD name) only when the two differ, otherwise an empty string.
    /// </summary>
    private static string GetAdditionalBoundFileTextValue(string customValue, string cadName, string existingBimTitle)
    {
        string valueToModel = FeatureFlags.IsBimTitleOverrideEnabled() ? existingBimTitle : cadName;
        if (NameNormalizer.Normalize(customValue) != NameNormalizer.Normalize(valueToModel))
        {
            return NameNormalizer.Normalize(valueToModel);
        }

        return string.Empty;
    }

    protected override bool TrySetValue(
        UploadContext project, PluginWeb_File fileToAssign, PluginWeb_Property property, object value, ref string error)
    {
        // Model titles are not edited here; the value is ignored and success is reported.
        if (fileToAssign.IsModel())
        {
            return true;
        }

        string s = Convert.ToString(value);
        PluginWeb_Property property1 = GetPropertyFromFile(fileToAssign);
        if (property1 == null)
        {
            return false;
        }

        // A null or empty value resets the file to its default title instead of storing blank
        // text.
        if (string.IsNullOrEmpty(s))
        {
            ApplyDefaultTitle(fileToAssign, property1);
            return true;
        }

        fileToAssign.Title = s;
        property1.TextValue = s;
        property1.AdditionalText = GetAdditionalBoundFileTextValue(s, fileToAssign.NativeCadName, fileToAssign.ExistingBimTitle);
        return true;
    }

    /// <summary>
    /// Uses the CAD name when the override flag is on or no BIM title exists, otherwise the BIM
    /// title, with the extension removed and then normalized. For example, with the flag off and an
    /// empty ExistingBimTitle, the title comes from NativeCadName.
    /// </summary>
    public override void ApplyDefaultTitle(PluginWeb_File file, PluginWeb_Property p)
    {
        if (p == null) { return; }
        string valueToModel;
        if (FeatureFlags.IsBimTitleOverrideEnabled() || string.IsNullOrEmpty(file.ExistingBimTitle))
        {
            valueToModel = NameNormalizer.Normalize(NameNormalizer.RemoveExtension(file.NativeCadName));
        }
        else
        {
            valueToModel = NameNormalizer.Normalize(NameNormalizer.RemoveExtension(file.ExistingBimTitle));
        }
        file.Title = valueToModel;
        p.TextValue = valueToModel;
        p.AdditionalText = GetAdditionalBoundFileTextValue(valueToModel, file.NativeCadName, file.ExistingBimTitle);
    }

    public override string GetPropertyText(PluginWeb_File file)
    {
        PluginWeb_Property property = GetPropertyFromFile(file);
        if (property != null)
        {
            return property.TextValue;
        }
        else
        {
            // Logs the file guid and returns null when the file has no such property.
            Logger.Warning($"Could not find value of property {file.NativeFileGuid}.", null);
            return null;
        }
    }

    public override bool CanBulkSet(UploadContext project, List<PluginWeb_File> existingFiles) { return true; }
}
