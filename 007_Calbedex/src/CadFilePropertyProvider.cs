/*
 * Supplies a dropdown-typed file property for Model, IFC and Drawing files during an upload.
 * PopulateProperties walks the processed files, finds each file's matching session record (a
 * layout row for models, a change record for drawings) and lets ApplyModelDropdown or
 * ApplyDrawingDropdown build the dropdown and pick its selection. IFC files have no record of
 * their own and reuse the first Model file's data. The static getters read the selection back
 * through the definition id -997, and TrySetDropdownValue changes it later by entry key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class CadFilePropertyProvider : PluginPropertyHandler {
    /// <summary>
    /// A new info object is built on every call. Its hash string is used as the key of the default
    /// entry added to drawing dropdowns and also by IsDefaultDropdownEntry, so both places must
    /// derive the key the same way.
    /// </summary>
    private static BoxPropertyInfo CreateDefaultEntryInfo() {
        BoxPropertyInfo info = new BoxPropertyInfo {
            Name = MessageFactory.tit.ToLocalizedText(),
            Guid = string.Empty
        };
        info.SetNote(ResourceStringLoader.LookupString(1372567509));
        return info;
    }

    public override string GetHandlerName() {
        return MessageFactory.tiu.ToLocalizedText();
    }

    /// <summary>
    /// The static getters below look this property up with the same literal -997, so all of them
    /// must change together.
    /// </summary>
    public override EntityId GetDefinitionId() {
        return (EntityId)(-997L);
    }

    /// <summary>
    /// PopulateProperties has one branch for each of these three asset types; files of any other
    /// type get no dropdown.
    /// </summary>
    public override System.Collections.Generic.List<ViewFileType> GetAssetTypes() {
        return new System.Collections.Generic.List<ViewFileType> {
            ViewFileType.Model,
            ViewFileType.IFC,
            ViewFileType.Drawing
        };
    }

    public override int GetColumnWidth() {
        return 150;
    }

    public override int GetSortPriority() {
        return 10;
    }

    public override bool CanSort() {
        return true;
    }

    public override FieldType GetDataKind() {
        return FieldType.List;
    }

    /// <summary>
    /// The property starts with neither a dropdown nor text; PopulateProperties fills both in
    /// later.
    /// </summary>
    public override Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property CreateProperty() {
        Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property w = new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property();
        w.PropertyName = this.GetHandlerName();
        w.RequiredForAssetTypes = this.GetAssetTypes();
        w.PropertyDefinitionMasterID = this.GetDefinitionId();
        w.PropertyType = this.GetDataKind();
        w.DropdownValue = null;
        w.TextValue = null;
        return w;
    }

    public override bool CheckEditable(
      UploadControllerBase uploadController,
      Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file,
      out string attemptResultReason)
    {
        attemptResultReason = String.Empty;
        return true;
    }

    public override bool IsApplicable(
      System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Folder> existingFolders,
      Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file)
    {
        // A null file is never applicable; otherwise the decision rests entirely on IsModel.
        return file != null && file.IsModel();
    }

    public override bool IsAvailable(UploadControllerBase uploadController) => true;

    public static bool IsDefaultDropdownEntry(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file)
    {
        // If the file, its property or its selection is missing, the left side becomes null and
        // the result is false.
        return CadFilePropertyProvider.GetSelectedEntry(file)?.Key == CadFilePropertyProvider.CreateDefaultEntryInfo().GetHashCode().ToString();
    }

    public static string GetSelectedDisplayValue(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file)
    {
        return file?.GetPropertyIfExists((EntityId)(-997L))?.DropdownValue?.SelectedEntry?.DisplayValue;
    }

    public static string GetSelectedEntryId(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file)
    {
        return file?.GetPropertyIfExists((EntityId)(-997L))?.DropdownValue?.SelectedEntry?.Id;
    }

    public static Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdownEntry GetSelectedEntry(
      Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file)
    {
        return file?.GetPropertyIfExists((EntityId)(-997L))?.DropdownValue?.SelectedEntry;
    }

    public override void PopulateProperties(
      UploadControllerBase uploadController,
      System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> filesFromProcessors)
    {
        foreach (Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file in filesFromProcessors)
        {
            // Files that do not carry this property are skipped, so they get neither a dropdown
            // nor the warning below.
            Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property propertyIfExists = this.FindProperty(file);
            if (propertyIfExists == null)
                continue;
            if (file.FileAssetType == ViewFileType.Model)
            {
                // Throws when the upload model has no record for the file's native guid, which
                // stops the whole loop.
                CadModel2 renderModelDetails = uploadController.GetUploadModel().FindRecord(file.NativeFileGuid);
                ArgumentGuards.ThrowIfNull(renderModelDetails, ResourceStringLoader.LookupString(1372579465), string.Empty);
                this.ApplyModelDropdown(propertyIfExists, renderModelDetails, CadFilePropertyProvider.GetTargetSheet(CadFilePropertyProvider.FindMatchingLayout(uploadController, file)));
            }
            else if (file.FileAssetType == ViewFileType.IFC)
            {
                // Only the first Model-type file in the session list is used. Its record and its
                // matching layout drive the dropdown, so every IFC file receives the same choices
                // and preselection.
                Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File first = uploadController.GetSession2().dje_z3GXURWGLSBWLF5Q_dortatix.Find(to => to.FileAssetType == ViewFileType.Model);
                if (first != null)
                {
                    CadModel2 dynamic1 = uploadController.GetUploadModel().FindRecord(first.NativeFileGuid);
                    ArgumentGuards.ThrowIfNull(dynamic1, ResourceStringLoader.LookupString(1372579465), string.Empty);
                    this.ApplyModelDropdown(propertyIfExists, dynamic1, CadFilePropertyProvider.GetTargetSheet(CadFilePropertyProvider.FindMatchingLayout(uploadController, first)));
                }
                else
                    Logger.LogDebug(ResourceStringLoader.LookupString(1372579398) + file.NativeCadName + ResourceStringLoader.LookupString(1372579352), null);
            }
            else if (file.FileAssetType == ViewFileType.Drawing)
            {
                ProjectDetails result = uploadController.GetUploadModel().FindRow(file.NativeFileGuid);
                ArgumentGuards.ThrowIfNull(result, ResourceStringLoader.LookupString(1372576213), string.Empty);
                // The preselected sheet comes from the matching change record's trimmed mime type,
                // or is null when nothing matches.
                ProductDetails drawingFor = CadFilePropertyProvider.FindMatchingDrawing(uploadController, file);
                string targetSheet = drawingFor != null ? AssetRuleModel.TrimAfterMarker(drawingFor.GetMimeType()) : null;
                this.ApplyDrawingDropdown(propertyIfExists, result, targetSheet);
            }
            // Reached for any file whose dropdown is still unset, for example an IFC file with no
            // model file or a drawing whose record lacks entries.
            if (propertyIfExists.DropdownValue == null)
                Logger.LogWarning(ResourceStringLoader.LookupString(1372576144) + file.NativeCadName + ResourceStringLoader.LookupString(1372576099), null);
        }
    }

    /// <summary>
    /// Lookup order: New or Overwrite files match nothing. Next comes an exact match of a row name
    /// against BuildingModelExternalId. Otherwise the first row whose author equals SourceModelGuid
    /// or NativeFileGuid is used. For example, a file with an empty external id and NativeFileGuid
    /// "g" matches the first row authored "g".
    /// </summary>
    private static LayoutRecord FindMatchingLayout(
      UploadControllerBase uploadController,
      Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file)
    {
        if (file == null || CadFilePropertyProvider.IsNewOrOverwrite(file))
            return null;
        if (!string.IsNullOrEmpty(file.BuildingModelExternalId))
        {
            LayoutRecord exact = System.Linq.Enumerable.FirstOrDefault<LayoutRecord>((IEnumerable<LayoutRecord>)uploadController.GetSession2().GetRows(), e => e.GetName() == file.BuildingModelExternalId);
            if (exact != null)
                return exact;
        }
        return System.Linq.Enumerable.FirstOrDefault<LayoutRecord>((IEnumerable<LayoutRecord>)uploadController.GetSession2().GetRows(), m =>
            m.GetAuthor() == file.SourceModelGuid || m.GetAuthor() == file.NativeFileGuid);
    }

    /// <summary>
    /// Mirrors FindMatchingLayout, but the author-guid fallback applies only when the mapping state
    /// is None; any other unmatched state returns null.
    /// </summary>
    private static ProductDetails FindMatchingDrawing(
      UploadControllerBase uploadController,
      Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file)
    {
        if (file == null || CadFilePropertyProvider.IsNewOrOverwrite(file))
            return null;
        if (!string.IsNullOrEmpty(file.DrawingExternalId))
        {
            ProductDetails exact = System.Linq.Enumerable.FirstOrDefault<ProductDetails>((IEnumerable<ProductDetails>)uploadController.GetSession2().GetChanges(), e => e.GetRevision() == file.DrawingExternalId);
            if (exact != null)
                return exact;
        }
        return file.FileMappingState != Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.None ? null : System.Linq.Enumerable.FirstOrDefault<ProductDetails>((IEnumerable<ProductDetails>)uploadController.GetSession2().GetChanges(), e => e.GetAuthor() == file.NativeFileGuid);
    }

    /// <summary>
    /// True only for the New and Overwrite mapping states; every other state counts as an existing
    /// mapping.
    /// </summary>
    private static bool IsNewOrOverwrite(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file)
    {
        if (file.FileMappingState != Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.New)
        {
            Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File pluginWebFile = file;
            if (pluginWebFile.FileMappingState != Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState.Overwrite)
                return false;
        }
        return true;
    }

    /// <summary>
    /// The trimmed mime type is compared with entry Ids to decide which entry to preselect.
    /// </summary>
    private static string GetTargetSheet(LayoutRecord matchingModel)
    {
        return matchingModel != null ? AssetRuleModel.TrimAfterMarker(matchingModel.GetMimeType()) : null;
    }

    /// <summary>
    /// Selection precedence: first the entry whose Id equals targetSheet, then the flagged entry,
    /// then the first entry, and null when the list is empty.
    /// </summary>
    private void ApplyModelDropdown(
      Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property property,
      CadModel2 renderModelDetails,
      string targetSheet)
    {
        Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdown propertyDropdown = DropdownBuilder.CreateDropdownFromData<PluginStatusData>(renderModelDetails.GetEntries());
        propertyDropdown.SelectedEntry = null;
        // When no entry is flagged, stockListItem is null and the Find below compares Ids against
        // null.
        PluginStatusData stockListItem = renderModelDetails.GetEntries().Find(e => e.GetFlagged());
        Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdownEntry dropdownEntry = propertyDropdown.Entries.Find(e => e.Id == stockListItem?.Guid);
        if (dropdownEntry != null)
            dropdownEntry.Details = this.GetHandlerName();
        if (!string.IsNullOrEmpty(targetSheet))
        {
            Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdownEntry dropdownEntry1 = propertyDropdown.Entries.Find(e => e.Id == targetSheet);
            if (dropdownEntry1 != null)
                propertyDropdown.SelectedEntry = dropdownEntry1;
        }
        if (propertyDropdown.SelectedEntry == null)
            propertyDropdown.SelectedEntry = dropdownEntry != null ? dropdownEntry : (propertyDropdown.Entries.Count > 0 ? propertyDropdown.Entries[0] : null);
        property.DropdownValue = propertyDropdown;
        // TextValue stays null when nothing could be selected.
        property.TextValue = propertyDropdown.SelectedEntry?.DisplayValue;
    }

    private void ApplyDrawingDropdown(
      Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property property,
      ProjectDetails dynamic,
      string targetSheet)
    {
        // If the record or its entries are missing, the error is logged and the property is left
        // untouched.
        if (dynamic?.GetEntries() == null)
        {
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372576074), property.PropertyName, typeof(ProjectDetails)), null);
        }
        else
        {
            if (property == null)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372576028), null);
            }
            else
            {
                Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdown propertyDropdown = DropdownBuilder.CreateDropdownFromData<BoxPropertyInfo>(dynamic.GetEntries());
                // The default entry is added after the data entries are built, so it is among the
                // candidates for both the targetSheet match and the first-entry fallback.
                CadFilePropertyProvider.AddDefaultEntry(propertyDropdown);
                if (targetSheet != null)
                {
                    Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdownEntry dropdownEntry = propertyDropdown.Entries.Find(e => e?.Id == targetSheet);
                    if (dropdownEntry != null)
                        propertyDropdown.SelectedEntry = dropdownEntry;
                    else
                        Logger.LogWarning(ResourceStringLoader.LookupString(1372575963) + dynamic.Name + ResourceStringLoader.LookupString(1372575940) + targetSheet + ResourceStringLoader.LookupString(1372575903), null);
                }
                if (propertyDropdown.SelectedEntry == null)
                    propertyDropdown.SelectedEntry = propertyDropdown.Entries.Count > 0 ? propertyDropdown.Entries[0] : null;
                // The property is shown in the subtle font when the selection has a null or empty
                // Id, or when nothing is selected.
                property.IsFontSubtle = string.IsNullOrEmpty(propertyDropdown.SelectedEntry?.Id);
                property.DropdownValue = propertyDropdown;
                // Unlike the model branch, the text falls back to an empty string rather than
                // null.
                property.TextValue = propertyDropdown.SelectedEntry?.DisplayValue ?? string.Empty;
            }
        }
    }

    private static void AddDefaultEntry(Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdown propertyDropdown)
    {
        // Three separate info instances supply the key (hash string), the name and the guid. The
        // key must stay in step with IsDefaultDropdownEntry.
        DropdownBuilder.AddEntry(propertyDropdown, CadFilePropertyProvider.CreateDefaultEntryInfo().GetHashCode().ToString(), CadFilePropertyProvider.CreateDefaultEntryInfo().Name, null, CadFilePropertyProvider.CreateDefaultEntryInfo().Guid);
    }

    protected override bool TrySetDropdownValue(
      UploadControllerBase uploadController,
      Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file,
      Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property prop,
      object setValue,
      ref string propertyErrorMsg)
    {
        // A null prop appends to the error message and yields false. In that case
        // file.NativeCadName is read, so file must be non-null.
        bool flag = false;
        if (prop != null)
        {
            string setValueKey = Convert.ToString(setValue);
            // Matching is by Key, not Id, so callers must pass the key string; an unknown key
            // returns false without touching the error message, as does a missing DropdownValue.
            Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdownEntry dropdownEntry = prop.DropdownValue?.Entries?.Find(e => e.Key == setValueKey);
            if (dropdownEntry == null)
                return false;
            // Uses the same subtle-font rule as ApplyDrawingDropdown, keeping edits consistent
            // with the initial population.
            prop.IsFontSubtle = string.IsNullOrEmpty(dropdownEntry.Id);
            prop.DropdownValue.SelectedEntry = dropdownEntry;
            prop.TextValue = dropdownEntry.DisplayValue;
            flag = true;
        }
        else
            propertyErrorMsg = propertyErrorMsg + ResourceStringLoader.LookupString(1372559679) + file.NativeCadName + ResourceStringLoader.LookupString(1372575829);
        return flag;
    }

    public override string GetFileValue(
      Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file)
    {
        // Returns the display text of the current selection, or null when the file has no property
        // or no selection.
        return CadFilePropertyProvider.GetSelectedDisplayValue(file);
    }

    public override bool ValidateFiles(
      UploadControllerBase uploadController,
      System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> filesToValidate)
    {
        // Performs no cross-file validation; every batch passes.
        return true;
    }

    public override bool ValidateValue(
      Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file,
      Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property prop,
      out string propertyErrorReason)
    {
        // Keeps the base result and replaces only the failure reason with this handler's own
        // message.
        bool flag = base.ValidateValue(file, prop, out propertyErrorReason);
        if (!flag)
            propertyErrorReason = MessageFactory.tiv.ToLocalizedText();
        return flag;
    }
}
