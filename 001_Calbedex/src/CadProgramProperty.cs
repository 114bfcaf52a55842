/*
 * Defines a dropdown upload property that gives each uploaded model, IFC or drawing file one
 * selected entry. ApplyToFiles finds each file's property and branches on asset type. Models and
 * IFC files get a dropdown built from a CAD file's export options through ApplyCadProgram.
 * Drawings get one built from the drawing's entries plus a default entry through
 * ApplyDrawingCategory. The preferred selection comes from the trimmed subtitle of a matching
 * upload model or project file, and TrySetValue can change the selection by entry Key only after
 * ApplyToFiles has filled DropdownValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.RPC;

internal sealed class CadProgramProperty : FileUploadHandler
{
    /// <summary>
    /// Builds a new PluginData on every call, with an empty Guid. AddDefaultEntry and
    /// MatchesDefaultProgram each build their own instance and use its GetHashCode as a string key,
    /// so the two agree only when that hash comes from the entry's values.
    /// </summary>
    private static PluginData CreateDefaultEntry()
    {
        PluginData entry = new PluginData { Name = Localizer.Translate(StringResolver.Resolve(539572503)), Guid = string.Empty };
        entry.SetNote(StringResolver.Resolve(539619734));
        return entry;
    }

    #region 預設參數

    /// <summary>
    /// 屬性名稱
    /// </summary>
    public override string DisplayName()
        => Localizer.Translate(StringResolver.Resolve(539572607));

    /// <summary>
    /// 字段 ID
    /// </summary>
    public override EntityId PropertyDefinition()
        => (EntityId)(-997L);

    /// <summary>
    /// 需求檔案類型 (Model, IFC, Drawing)
    /// </summary>
    public override List<DocumentKind> AllowedAssetTypes()
        => new List<DocumentKind> { DocumentKind.Model, DocumentKind.IFC, DocumentKind.Drawing };

    public override int Priority()
        => 150;

    public override int Category()
        => 10;

    /// <summary>
    /// Although this reports multi-valued, ApplyToFiles and TrySetValue each keep a single
    /// SelectedEntry on the dropdown.
    /// </summary>
    public override bool IsMultiValued()
        => true;

    /// <summary>
    /// 屬性顯示為下拉選單
    /// </summary>
    public override PropertyTypeEnum PropertyType()
        => PropertyTypeEnum.Enum;

    #endregion

    /// <summary>
    /// Returns a blank property whose dropdown and text stay null until ApplyToFiles fills them.
    /// Its id, asset types and type come from the overrides above.
    /// </summary>
    public override PluginWeb_Property CreateProperty()
    {
        PluginWeb_Property property = new PluginWeb_Property();
        property.PropertyName = DisplayName();
        property.RequiredForAssetTypes = AssetTypeExtensions.ToAssetTypes(AllowedAssetTypes());
        property.PropertyDefinitionMasterID = PropertyDefinition();
        property.PropertyType = PropertyType();
        property.DropdownValue = null;
        property.TextValue = null;
        return property;
    }

    public override bool IsEditableFor(UploadCoordinator coordinator, PluginWeb_File file, out string error)
    {
        error = string.Empty;
        return true;
    }

    /// <summary>
    /// Only model files are required; IFC and drawing files can carry the property, and a null file
    /// returns false.
    /// </summary>
    public override bool IsRequiredIn(List<PluginWeb_Folder> folders, PluginWeb_File file)
    {
        return file != null && file.IsModel();
    }

    public override bool IsAvailable(UploadCoordinator coordinator)
    {
        return true;
    }

    /// <summary>
    /// Compares the selected entry's Key with the default entry's hashed key. A file with no
    /// property, dropdown or selection yields a null key, which never equals the hash string, so
    /// the result is false.
    /// </summary>
    public static bool MatchesDefaultProgram(PluginWeb_File file)
    {
        string key = GetDropdownEntry(file)?.Key;
        int defaultHash = CreateDefaultEntry().GetHashCode();
        return key == defaultHash.ToString();
    }

    /// <summary>
    /// Returns null when the file, the property, the dropdown or the selection is missing. The
    /// hard-coded id here matches PropertyDefinition.
    /// </summary>
    public static string GetDisplayValue(PluginWeb_File file)
    {
        PluginWeb_Property property = file?.GetPropertyIfExists((EntityId)(-997L));
        if (property != null && property.DropdownValue != null)
        {
            return property.DropdownValue.SelectedEntry?.DisplayValue;
        }
        return null;
    }

    /// <summary>
    /// Same lookup as GetDisplayValue, but returns the selected entry's Id.
    /// </summary>
    public static string GetEntryId(PluginWeb_File file)
    {
        PluginWeb_Property property = file?.GetPropertyIfExists((EntityId)(-997L));
        if (property != null && property.DropdownValue != null)
        {
            return property.DropdownValue.SelectedEntry?.Id;
        }
        return null;
    }

    /// <summary>
    /// Unlike the two getters above, this returns the selected entry object itself, or null on any
    /// missing link.
    /// </summary>
    public static CAD_DropdownEntry GetDropdownEntry(PluginWeb_File file)
    {
        PluginWeb_Property property = file?.GetPropertyIfExists((EntityId)(-997L));
        if (property != null)
        {
            return property.DropdownValue?.SelectedEntry;
        }
        return null;
    }

    public override void ApplyToFiles(UploadCoordinator coordinator, List<PluginWeb_File> files)
    {
        foreach (PluginWeb_File file in files)
        {
            // Matches the upload model by prefix against either SourceModelGuid or NativeFileGuid.
            // When no model matches, GetModelSubtitle gives null and no preferred entry is used.
            FileUploadModel model = coordinator.GetUploadContext().GetModels()
                .FirstOrDefault(candidate => candidate.GetPrefix() == file.SourceModelGuid || candidate.GetPrefix() == file.NativeFileGuid);
            // Files without this property are skipped; the model lookup above has already run but
            // is then unused.
            PluginWeb_Property property = FindPropertyFor(file);
            if (property == null)
            {
                continue;
            }

            if (file.FileAssetType == DocumentKind.Model)
            {
                CadFile cadFile = coordinator.GetDocuments().FindCadFile(file.NativeFileGuid);
                // Guards the CAD file before ApplyCadProgram dereferences it.
                ArgumentGuard.RequireNotNull(cadFile, StringResolver.Resolve(539572589), string.Empty);
                ApplyCadProgram(property, cadFile, GetModelSubtitle(model));
            }
            else if (file.FileAssetType == DocumentKind.IFC)
            {
                // An IFC file takes its export options from the first Model file among all
                // UploadFiles, not from one linked to it. The subtitle still comes from the model
                // matched to the IFC file itself.
                PluginWeb_File modelFile = coordinator.GetUploadContext().UploadFiles.Find(candidate => candidate.FileAssetType == DocumentKind.Model);
                if (modelFile != null)
                {
                    CadFile modelCadFile = coordinator.GetDocuments().FindCadFile(modelFile.NativeFileGuid);
                    ArgumentGuard.RequireNotNull(modelCadFile, StringResolver.Resolve(539572589), string.Empty);
                    ApplyCadProgram(property, modelCadFile, GetModelSubtitle(model));
                }
                else
                {
                    // With no model file in the upload, the IFC property is left unfilled, so the
                    // null check below also logs for it.
                    FileLogger.Warn(string.Concat(StringResolver.Resolve(539572402), file.NativeCadName, StringResolver.Resolve(539572476)), null);
                }
            }
            else if (file.FileAssetType == DocumentKind.Drawing)
            {
                DrawingFile drawing = coordinator.GetDocuments().FindDrawingFile(file.NativeFileGuid);
                ArgumentGuard.RequireNotNull(drawing, StringResolver.Resolve(539572417), string.Empty);
                // The drawing's preferred entry id is the trimmed subtitle of the project file
                // whose prefix equals NativeFileGuid, or null if none matches.
                ProjectFileItem item = coordinator.GetUploadContext().GetProjectFiles()
                    .FirstOrDefault(candidate => candidate.GetPrefix() == file.NativeFileGuid);
                string entryId = item != null ? UploadManifest.TrimTrailingMarkup(item.GetSubtitle()) : null;
                ApplyDrawingCategory(property, drawing, entryId);
            }

            // Logs for every file whose dropdown is still null: an IFC file without a model, a
            // drawing whose entries are missing, or an asset type outside the three branches.
            if (property.DropdownValue == null)
            {
                FileLogger.Info(string.Concat(StringResolver.Resolve(539572228), file.NativeCadName, StringResolver.Resolve(539572311)), null);
            }
        }
    }

    private static string GetModelSubtitle(FileUploadModel model)
    {
        if (model == null)
        {
            return null;
        }
        return UploadManifest.TrimTrailingMarkup(model.GetSubtitle());
    }

    /// <summary>
    /// Picks the selection in this order: the entry whose Id equals selectedId, then the entry of
    /// the first enabled export option, then the first entry, then null. Example: entries A, B and
    /// C with B enabled; selectedId "C" selects C, selectedId "X" selects B, and with nothing
    /// enabled A is selected.
    /// </summary>
    private void ApplyCadProgram(PluginWeb_Property property, CadFile cadFile, string selectedId)
    {
        CAD_Dropdown dropdown = DropdownExtensions.ToDropdown<ExportOptionsData>(cadFile.GetExportOptions());
        // Clears any selection ToDropdown may have made, so only the order below decides.
        dropdown.SelectedEntry = null;
        ExportOptionsData enabledOption = cadFile.GetExportOptions().Find(option => option.IsEnabled());
        // If no option is enabled, this compares each entry Id with null, so only an entry with a
        // null Id can match.
        CAD_DropdownEntry enabledEntry = dropdown.Entries.Find(entry => entry.Id == enabledOption?.Guid);
        if (enabledEntry != null)
        {
            // Only the enabled entry gets its Details set to DisplayName().
            enabledEntry.Details = DisplayName();
        }
        if (!string.IsNullOrEmpty(selectedId))
        {
            CAD_DropdownEntry selectedEntry = dropdown.Entries.Find(entry => entry.Id == selectedId);
            if (selectedEntry != null)
            {
                dropdown.SelectedEntry = selectedEntry;
            }
        }
        if (dropdown.SelectedEntry == null)
        {
            if (enabledEntry != null)
            {
                dropdown.SelectedEntry = enabledEntry;
            }
            else
            {
                dropdown.SelectedEntry = dropdown.Entries.Count > 0 ? dropdown.Entries[0] : null;
            }
        }
        property.DropdownValue = dropdown;
        // TextValue mirrors the selected display value and is null when the dropdown has no
        // entries.
        property.TextValue = dropdown.SelectedEntry?.DisplayValue;
    }

    /// <summary>
    /// Selects the entry whose Id equals entryId, otherwise the first entry. IsFontSubtle marks a
    /// selection that has no Id, including no selection at all.
    /// </summary>
    private void ApplyDrawingCategory(PluginWeb_Property property, DrawingFile drawing, string entryId)
    {
        // Returns without touching the property when the drawing or its entry list is missing,
        // which leaves DropdownValue null for the log in ApplyToFiles.
        if (drawing?.GetEntries() == null)
        {
            FileLogger.Error(string.Format(StringResolver.Resolve(539574190), (object)property.PropertyName, (object)typeof(DrawingFile)), null);
            return;
        }
        if (property == null)
        {
            FileLogger.Error(StringResolver.Resolve(539574264), null);
            return;
        }
        CAD_Dropdown dropdown = DropdownExtensions.ToDropdown<PluginData>(drawing.GetEntries());
        // Every drawing dropdown gets the default entry, so even an empty entry list yields a
        // selectable item.
        AddDefaultEntry(dropdown);
        if (entryId != null)
        {
            CAD_DropdownEntry match = dropdown.Entries.Find(entry => entry?.Id == entryId);
            if (match != null)
            {
                dropdown.SelectedEntry = match;
            }
            else
            {
                // An unknown id is only logged, and the selection then falls back to the first
                // entry below.
                FileLogger.Info(string.Concat(new string[] { StringResolver.Resolve(539574079), drawing.Name, StringResolver.Resolve(539574064), entryId, StringResolver.Resolve(539574139) }), null);
            }
        }
        if (dropdown.SelectedEntry == null)
        {
            dropdown.SelectedEntry = dropdown.Entries.Count > 0 ? dropdown.Entries[0] : null;
        }
        property.IsFontSubtle = string.IsNullOrEmpty(dropdown.SelectedEntry?.Id);
        property.DropdownValue = dropdown;
        // Unlike ApplyCadProgram, an empty dropdown leaves TextValue as an empty string rather
        // than null.
        property.TextValue = dropdown.SelectedEntry?.DisplayValue ?? string.Empty;
    }

    /// <summary>
    /// The key is the default entry's hash as a string. The name and Guid are each read from
    /// another fresh instance.
    /// </summary>
    private static void AddDefaultEntry(CAD_Dropdown dropdown)
    {
        int defaultHash = CreateDefaultEntry().GetHashCode();
        DropdownExtensions.AddEntry(dropdown, defaultHash.ToString(), CreateDefaultEntry().Name, null, CreateDefaultEntry().Guid);
    }

    /// <summary>
    /// The value is matched by entry Key, not Id; an unknown key returns false without setting an
    /// error. A DropdownValue never filled by ApplyToFiles fails the same way.
    /// </summary>
    protected override bool TrySetValue(UploadCoordinator coordinator, PluginWeb_File file, PluginWeb_Property property, object value, ref string error)
    {
        bool result = false;
        if (property != null)
        {
            // Convert.ToString accepts numbers or strings and turns a null value into an empty
            // string before the Key comparison.
            string key = Convert.ToString(value);
            CAD_DropdownEntry entry = property.DropdownValue?.Entries?.Find(candidate => candidate.Key == key);
            if (entry == null)
            {
                return false;
            }
            // An entry without an Id is shown in the subtle font, as in ApplyDrawingCategory.
            property.IsFontSubtle = string.IsNullOrEmpty(entry.Id);
            property.DropdownValue.SelectedEntry = entry;
            property.TextValue = entry.DisplayValue;
            result = true;
        }
        else
        {
            // Appends to any existing error text instead of replacing it.
            error = string.Concat(error, StringResolver.Resolve(539621254), file.NativeCadName, StringResolver.Resolve(539574081));
        }
        return result;
    }

    public override string GetValueText(PluginWeb_File file)
    {
        return GetDisplayValue(file);
    }

    /// <summary>
    /// Accepts any file list.
    /// </summary>
    public override bool ValidateFiles(UploadCoordinator coordinator, List<PluginWeb_File> files)
    {
        return true;
    }

    public override bool ValidateRequired(PluginWeb_File file, PluginWeb_Property property, out string error)
    {
        // Keeps the base result but replaces any base error text with one translated message.
        bool valid = base.ValidateRequired(file, property, out error);
        if (!valid)
        {
            error = Localizer.Translate(StringResolver.Resolve(539573916));
        }
        return valid;
    }
}
