/*
 * Supplies the dropdown-valued "Title" property for model, IFC and drawing files during an upload.
 * PopulateDropdowns goes through each file and finds the asset that backs it in the upload
 * context. From that asset it builds a dropdown, using the CAD assets of a model or the title
 * definitions of a drawing plus one placeholder entry. It then picks a selected entry and copies
 * that entry's display text into TextValue. The static getters read the selection back through the
 * property with definition id -997. TrySetValue later changes the selection by entry Key.
 */
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class AssetDropdownPlugin : PluginPropertyBase
{
    /// <summary>
    /// Builds the placeholder definition. Its name, guid and hash code feed the extra entry added
    /// to drawing dropdowns, and IsDefaultDropdownFile compares against its hash code.
    /// </summary>
    private static DropdownDefinition CreateTitleDropdown()
    {
        DropdownDefinition definition = new DropdownDefinition();
        definition.Name = ResourceText.Translate("Empty");
        definition.Guid = string.Empty;
        definition.SetDetails("Title based on document name");
        return definition;
    }

    public override string GetPropertyName() { return ResourceText.Translate("Title"); }
    public override EntityId GetPropertyDefinitionId() { return (EntityId)(-997L); }
    public override List<AssetType> GetRequiredAssetTypes() { return new List<AssetType> { AssetType.Model, AssetType.IFC, AssetType.Drawing }; }
    public override int GetColumnWidth() { return 150; }
    public override int GetMinimumCount() { return 10; }
    public override bool IsEnabled() { return true; }
    public override PropertyTypeEnum GetPropertyType() { return PropertyTypeEnum.Enum; }

    /// <summary>
    /// The property starts with no dropdown and no text; PopulateDropdowns or TrySetValue fills
    /// both in later.
    /// </summary>
    public override PluginWeb_Property CreateProperty()
    {
        PluginWeb_Property property = new PluginWeb_Property();
        property.PropertyName = GetPropertyName();
        property.RequiredForAssetTypes = AssetTypeConverter.Convert(GetRequiredAssetTypes());
        property.PropertyDefinitionMasterID = GetPropertyDefinitionId();
        property.PropertyType = GetPropertyType();
        property.DropdownValue = null;
        property.TextValue = null;
        return property;
    }

    /// <summary>
    /// Always succeeds with an empty error and reads nothing from the file.
    /// </summary>
    public override bool TryGetFileValue(UploadContext project, PluginWeb_File file, out string error)
    {
        error = string.Empty;
        return true;
    }

    public override bool IsModelFile(List<PluginWeb_Folder> folders, PluginWeb_File file)
    {
        if (file != null && file.IsModel())
        {
            return true;
        }

        return false;
    }

    public override bool CanHandleProject(UploadContext project) { return true; }

    public static bool IsDefaultDropdownFile(PluginWeb_File existingFile)
    {
        // Builds the same kind of hash-code string that CreateTitleDropdown(CAD_Dropdown) passes
        // to DropdownFactory.AddEntry. A file with no property or no selection gives a null Key,
        // so the result is false.
        return GetSelectedEntry(existingFile)?.Key == CreateTitleDropdown().GetHashCode().ToString();
    }

    public static string GetSelectedEntryDisplayValue(PluginWeb_File existingFile)
    {
        // Every step is null-conditional, so a missing file, property, dropdown or selection gives
        // null rather than throwing.
        return existingFile?.GetPropertyIfExists((EntityId)(-997L))?.DropdownValue?.SelectedEntry?.DisplayValue;
    }

    public static string GetSelectedEntryId(PluginWeb_File existingFile)
    {
        return existingFile?.GetPropertyIfExists((EntityId)(-997L))?.DropdownValue?.SelectedEntry?.Id;
    }

    public static CAD_DropdownEntry GetSelectedEntry(PluginWeb_File existingFile)
    {
        PluginWeb_Property property = existingFile?.GetPropertyIfExists((EntityId)(-997L));
        return property?.DropdownValue?.SelectedEntry;
    }

    public override void PopulateDropdowns(UploadContext project, List<PluginWeb_File> files)
    {
        foreach (PluginWeb_File fileToMeta in files)
        {
            // Matches a model entry by either SourceModelGuid or NativeFileGuid. When none
            // matches, linkedParent is null, GetExistingTitle returns null, and the selection
            // falls back to its defaults.
            ModelEntry linkedParent = project.GetModelData().GetModels().FirstOrDefault(x => x.GetGuid() == fileToMeta.SourceModelGuid || x.GetGuid() == fileToMeta.NativeFileGuid);
            // Files that do not carry this property are skipped.
            PluginWeb_Property property = GetPropertyFromFile(fileToMeta);
            if (property == null)
            {
                continue;
            }

            if (fileToMeta.FileAssetType == AssetType.Model)
            {
                IfcModel item = project.GetAssets().GetModel(fileToMeta.NativeFileGuid);
                // Checked before SetPropertyValue dereferences the asset.
                ArgumentValidator.NotNull(item, "cad assets", string.Empty);
                SetPropertyValue(property, item, GetExistingTitle(linkedParent));
            }
            else if (fileToMeta.FileAssetType == AssetType.IFC)
            {
                // An IFC file borrows the first Model file in the model data's file list. As a
                // result, every IFC file in one upload gets a dropdown built from that same
                // model's CAD assets.
                PluginWeb_File pluginWeb_File = project.GetModelData().Files.Find((x) => x.FileAssetType == AssetType.Model);
                if (pluginWeb_File != null)
                {
                    IfcModel item2 = project.GetAssets().GetModel(pluginWeb_File.NativeFileGuid);
                    ArgumentValidator.NotNull(item2, "cad assets", string.Empty);
                    SetPropertyValue(property, item2, GetExistingTitle(linkedParent));
                }
                else
                {
                    // In this case the property keeps its null dropdown, so the log below also
                    // fires for this file.
                    Logger.Error($"No revit model found in Calbedex model, while trying to set title for ifc ({fileToMeta.NativeCadName})", null);
                }
            }
            else if (fileToMeta.FileAssetType == AssetType.Drawing)
            {
                DrawingSheet item3 = project.GetAssets().GetDrawingSheet(fileToMeta.NativeFileGuid);
                ArgumentValidator.NotNull(item3, "drawing set", string.Empty);
                DrawingEntry drawingEntry = project.GetModelData().GetDrawings().FirstOrDefault((x) => x.GetGuid() == fileToMeta.NativeFileGuid);
                // The drawing's existing title is the formatted name of its matching drawing
                // entry, or null when there is none.
                string value = ((drawingEntry != null) ? DisplayNameFormatter.Format(drawingEntry.GetName()) : null);
                SetDrawingValue(property, item3, value);
            }

            // Also reached for asset types other than the three handled above, whose dropdown
            // stays null.
            if (property.DropdownValue == null)
            {
                Logger.Info($"Title Dropdown not initialized for asset {fileToMeta.NativeCadName}, setting as empty.", null);
            }
        }
    }

    private static string GetExistingTitle(ModelEntry existingFile)
    {
        if (existingFile == null)
        {
            return null;
        }

        string result = DisplayNameFormatter.Format(existingFile.GetName());
        return result;
    }

    /// <summary>
    /// Selection priority is: the entry whose Id equals existingTitle, then the entry for the first
    /// linked CAD asset, then the first entry, then null. For example, with entries A and B, B
    /// linked and no matching title, B is selected.
    /// </summary>
    private void SetPropertyValue(PluginWeb_Property p, IfcModel modelAsset, string existingTitle)
    {
        CAD_Dropdown cAD_Dropdown = DropdownFactory.Create(modelAsset.GetCadAssets());
        // Clears any selection made by the factory so that only the priority below decides.
        cAD_Dropdown.SelectedEntry = null;
        CadAsset linkedAsset = modelAsset.GetCadAssets().Find((CadAsset x) => x.IsLinked());
        // When no asset is linked, linkedAsset?.Guid is null, so only an entry with a null Id can
        // match.
        CAD_DropdownEntry tree = cAD_Dropdown.Entries.Find((x) => x.Id == linkedAsset?.Guid);
        if (tree != null)
        {
            // Marks the linked asset's entry by writing the property name into its Details.
            tree.Details = GetPropertyName();
        }

        if (!string.IsNullOrEmpty(existingTitle))
        {
            // The existing title is compared with entry Id, not with display text.
            CAD_DropdownEntry cAD_DropdownEntry2 = cAD_Dropdown.Entries.Find((x) => x.Id == existingTitle);
            if (cAD_DropdownEntry2 != null)
            {
                cAD_Dropdown.SelectedEntry = cAD_DropdownEntry2;
            }
        }

        if (cAD_Dropdown.SelectedEntry == null)
        {
            if (tree != null)
            {
                cAD_Dropdown.SelectedEntry = tree;
            }
            else
            {
                cAD_Dropdown.SelectedEntry = ((cAD_Dropdown.Entries.Count > 0) ? cAD_Dropdown.Entries[0] : null);
            }
        }

        p.DropdownValue = cAD_Dropdown;
        // TextValue is null when the dropdown has no entries.
        p.TextValue = cAD_Dropdown.SelectedEntry?.DisplayValue;
    }

    /// <summary>
    /// The dropdown combines the drawing's title definitions with the placeholder entry. It selects
    /// the entry whose Id equals existingTitle, otherwise the first entry.
    /// </summary>
    private void SetDrawingValue(PluginWeb_Property p, DrawingSheet drawing, string existingTitle)
    {
        if (drawing?.GetTitleDefinitions() == null)
        {
            Logger.Warning(string.Format("Could not set property '{0}' since the title had not been initialized for drawing: {1}.", p.PropertyName, typeof(DrawingSheet)), null);
            return;
        }

        if (p == null)
        {
            Logger.Warning("Could not set property since the title had not been initialized for drawing: null", null);
            return;
        }

        CAD_Dropdown cAD_Dropdown = DropdownFactory.Create(drawing.GetTitleDefinitions());
        // Adds the placeholder entry built from CreateTitleDropdown's name and guid.
        CreateTitleDropdown(cAD_Dropdown);
        if (existingTitle != null)
        {
            CAD_DropdownEntry cAD_DropdownEntry = cAD_Dropdown.Entries.Find((x) => x?.Id == existingTitle);
            if (cAD_DropdownEntry != null)
            {
                cAD_Dropdown.SelectedEntry = cAD_DropdownEntry;
            }
            else
            {
                // An unmatched title is only logged; selection then falls through to the first
                // entry.
                Logger.Info("Could not set title for drawing: " + drawing.Name + ". Could not find title with id=" + existingTitle + ".", null);
            }
        }

        if (cAD_Dropdown.SelectedEntry == null)
        {
            cAD_Dropdown.SelectedEntry = ((cAD_Dropdown.Entries.Count > 0) ? cAD_Dropdown.Entries[0] : null);
        }

        // An entry with a null or empty Id, or no selection at all, is shown in the subtle font.
        p.IsFontSubtle = string.IsNullOrEmpty(cAD_Dropdown.SelectedEntry?.Id);
        p.DropdownValue = cAD_Dropdown;
        // Falls back to an empty string here, where SetPropertyValue leaves null.
        p.TextValue = cAD_Dropdown.SelectedEntry?.DisplayValue ?? string.Empty;
    }

    private static void CreateTitleDropdown(CAD_Dropdown titleDropdown)
    {
        // The key comes from the placeholder definition's hash code, the display name and guid
        // come from that definition, and the description stays null.
        CAD_Dropdown dropdown = titleDropdown;
        string value = CreateTitleDropdown().GetHashCode().ToString();
        string name = CreateTitleDropdown().Name;
        string description = null;
        string guid = CreateTitleDropdown().Guid;
        DropdownFactory.AddEntry(dropdown, value, name, description, guid);
    }

    /// <summary>
    /// The value is matched against entry Key, not Id or display text. An unknown key fails without
    /// setting an error. A missing DropdownValue fails the same way.
    /// </summary>
    protected override bool TrySetValue(
        UploadContext project, PluginWeb_File fileToAssign, PluginWeb_Property property, object value, ref string error)
    {
        var success = false;
        if (property != null)
        {
            string sValue = Convert.ToString(value);
            // Lookup is by Key. A null dropdown or entry list yields null and a false result with
            // error unchanged.
            CAD_DropdownEntry toSet = property.DropdownValue?.Entries?.Find(result => result.Key == sValue);
            if (toSet == null) return false; // Return false if value is not found in the dropdown
            // The subtle font follows the same empty-Id rule used in SetDrawingValue.
            property.IsFontSubtle = string.IsNullOrEmpty(toSet.Id);
            property.DropdownValue.SelectedEntry = toSet;
            property.TextValue = toSet.DisplayValue;
            success = true;
        }
        else
        {
            // Appends to whatever message the caller already placed in error, so it begins with a
            // comma.
            error += $", skipping prop for {fileToAssign.NativeCadName}";
        }
        return success;
    }

    public override string GetDropdownText(PluginWeb_File file)
    {
        return GetSelectedEntryDisplayValue(file);
    }

    public override bool CanBulkSet(UploadContext project, List<PluginWeb_File> existingFiles) { return true; }

    public override bool ValidateProperty(PluginWeb_File file, PluginWeb_Property property, out string error)
    {
        // Base validation runs first; any failure replaces its error with the translated "Missing
        // title".
        bool isValid = base.ValidateProperty(file, property, out error);
        if (!isValid) { error = ResourceText.Translate("Missing title"); }

        return isValid;
    }
}
