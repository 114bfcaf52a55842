/*
 * Supplies a text property for drawings and views that shows which sheet each file belongs to,
 * labelled by sheet name and number. FillValues builds a sheet context and loads the sheet list
 * from the upload cache on first use. It then updates and finds each file's sheet and writes
 * either a label or placeholder text, plus a warning note where needed. TrySetValue resolves a
 * chosen sheet GUID against that same cached list. SetDefaultValue reacts to the property with id
 * -997 by taking the sheet GUID from the file's linked CAD file record and passing it to
 * TryModifyValue.
 */
using Calbedex.Plugins.Core.Upload.Dialog.Properties;
using Calbedex.Plugins.Core.Upload.RPC.Models;

using System;
using System.Collections.Generic;
using System.Linq;

///<summary>
///A subclass of the property base class that contains property data for the sheet of a drawing.
///</summary>
internal sealed class SheetPagesProperty : PropertyProviderBase {
    /// <summary>
    /// A random GUID string created once per process. As a value it means no sheet and is handled
    /// like an empty string; being random, it is not expected to match a real sheet Guid.
    /// </summary>
    private static readonly string emptyMarker = Guid.NewGuid().ToString();

    private readonly string propertyName;
    private readonly string missingValueNote;
    private readonly string missingValueText;
    /// <summary>
    /// Filled lazily by FillValues and kept across calls; TrySetValue searches it, so it must
    /// already hold the list by then.
    /// </summary>
    private List<SheetInfo> sheets;

    public SheetPagesProperty() {
        propertyName = Localizer.Localize(StringTable.Get(-1738744376));
        missingValueNote = Localizer.Localize(StringTable.Get(-1738780005));
        missingValueText = Localizer.Localize(StringTable.Get(-1738744362));
    }

    public override string PropertyName => propertyName;

    public override EntityId DefinitionMasterId => (EntityId)(-995L);

    public override List<AssetType> RequiredAssetTypes => [
        AssetType.Drawing,
        AssetType.View,
    ];

    public override int SortOrder => 125;

    public override int ColumnWidth => 11;

    public override bool IsVisible => true;

    public override PropertyKind PropertyType => PropertyKind.Text;

    public List<SheetInfo> GetSheets() {
        return sheets;
    }

    public void SetSheets(List<SheetInfo> value) {
        sheets = value;
    }

    public override string DisplayName => Localizer.Localize(StringTable.Get(-1738744328));

    public override PluginWeb_Property CreateProperty() {
        PluginWeb_Property property = new() {
            PropertyName = PropertyName,

            RequiredForAssetTypes = RequiredAssetTypes,

            PropertyDefinitionMasterID = DefinitionMasterId,

            PropertyType = PropertyType,

            TextValue = null,

            DropdownValue = null,

            AdditionalText = null,
        };

        return property;
    }

    public override bool TryValidateFile(UploadContext uploadContext, PluginWeb_File pluginWebFile, out string modifyPropertyFailReason) {
        modifyPropertyFailReason = string.Empty;

        return false;
    }

    public override bool IsAvailableInFolder(List<PluginWeb_Folder> pluginWebFolders, PluginWeb_File pluginWebFile) {
        return false;
    }

    public override bool IsVisibleFor(UploadContext uploadContext) {
        return true;
    }

    public override List<CustomPropertyId> DependentPropertyIds() {
        return [CustomPropertyId.ActiveViewPropertyId];
    }

    public override void FillValues(UploadContext uploadContext, List<PluginWeb_File> pluginWebFiles) {
        SheetContext sheetContext = SheetContextFactory.Create(uploadContext.GetRevitContext().GetActiveDocument(), uploadContext.GetProject());
        // SheetUtils is initialized with the active document before any UpdateSheet or FindSheet
        // call in the loop.
        SheetUtils.Initialize(sheetContext.GetDocument());

        // The list is read from the cache only when it is null or empty; a list that already has
        // entries is reused, so later cache changes are not picked up.
        if (CollectionUtils.IsNullOrEmpty(GetSheets())) {
            List<SheetRecord> sheetRecords = uploadContext.GetCache().GetSheetRecords();
            SetSheets(sheetRecords.Select(record => new SheetInfo(record)).ToList());
        }

        foreach (PluginWeb_File pluginWebFile in pluginWebFiles) {
            // UpdateSheet runs for every file, even one that then has no sheet or no property, and
            // it runs before FindSheet looks the file up.
            SheetUtils.UpdateSheet(uploadContext.GetCache(), uploadContext.GetProject().Settings, pluginWebFile, sheetContext.GetDocument(), sheetContext.GetViews(), GetSheets());

            SheetInfo sheet = SheetUtils.FindSheet(uploadContext.GetCache(), pluginWebFile, GetSheets());

            if (sheet == null) {
                continue;
            }

            PluginWeb_Property pluginWebProperty = GetProperty(pluginWebFile);

            if (pluginWebProperty == null) {
                continue;
            }

            // The note is only set here and never cleared, so a note from an earlier pass stays
            // when the sheet no longer has a warning.
            if (sheet.HasWarning()) {
                pluginWebProperty.AdditionalText = missingValueNote;
            }

            // Missing sheets show placeholder text in a subtle font. Otherwise the label is built
            // from the name and number, and the number falls back to 0 if it has no value.
            if (sheet.IsMissing()) {
                pluginWebProperty.TextValue = missingValueText;
                pluginWebProperty.IsFontSubtle = true;
            }
            else {
                pluginWebProperty.TextValue = DropdownFactory.CreateLabel(sheet.Sheet.GetName(), sheet.Sheet.GetNumber().GetValueOrDefault());
            }
        }
    }

    protected override bool TrySetValue(UploadContext uploadContext, PluginWeb_File pluginWebFile, PluginWeb_Property pluginWebProperty, object currentPropertyValue, ref string modifyPropertyFailReason) {
        string targetGuid = Convert.ToString(currentPropertyValue);

        // The subtle font is reset first, so only the missing-sheet branch below turns it back on.
        pluginWebProperty.IsFontSubtle = false;

        // Null, empty and the marker all clear both text and note, and count as success.
        if (string.IsNullOrEmpty(targetGuid) || targetGuid == emptyMarker) {
            pluginWebProperty.TextValue = string.Empty;
            pluginWebProperty.AdditionalText = null;

            return true;
        }

        // Matches by exact Guid string; an unknown GUID fails with that GUID appended to the
        // reason.
        SheetInfo sheet = GetSheets().Find(x => x.Guid == targetGuid);

        if (sheet == null) {
            modifyPropertyFailReason = StringTable.Get(-1738744497) + targetGuid;

            return false;
        }

        // Unlike FillValues, the note is cleared before it may be set, and a missing sheet returns
        // without a note even when it has a warning.
        pluginWebProperty.AdditionalText = null;

        if (sheet.IsMissing()) {
            pluginWebProperty.TextValue = missingValueText;
            pluginWebProperty.IsFontSubtle = true;

            return true;
        }

        // GetValueOrDefault falls back to 0 when the sheet has no number, as in FillValues.
        pluginWebProperty.TextValue = DropdownFactory.CreateLabel(sheet.Sheet.GetName(), sheet.Sheet.GetNumber().GetValueOrDefault());

        if (sheet.HasWarning()) {
            pluginWebProperty.AdditionalText = missingValueNote;
        }

        return true;
    }

    protected override void SetDefaultValue(UploadContext uploadContext, PropertyProviderBase sourceProperty, PluginWeb_File pluginWebFile, object currentPropertyValue) {
        // Only changes coming from the source property with id -997 are handled, and model files
        // are skipped.
        if ((long)sourceProperty.DefinitionMasterId != -997L || pluginWebFile.IsModel()) {
            return;
        }

        string sheetGuid = string.Empty;

        // An unassigned link maps to the marker. Otherwise the linked CAD file's SheetGuid is
        // used, and a missing record or a null SheetGuid leaves an empty string.
        if (CadFileLinkProperty.IsUnassigned(pluginWebFile)) {
            sheetGuid = emptyMarker;
        }
        else {
            string targetGuid = CadFileLinkProperty.GetDropdownEntryId(pluginWebFile);

            CadFileRecord cadFile = uploadContext.GetCache().GetCadFileSet(pluginWebFile.NativeFileGuid)?.GetCadFiles()?.Find(x => x.Guid == targetGuid);

            if (cadFile != null) {
                sheetGuid = cadFile.SheetGuid ?? string.Empty;
            }
        }

        string errorMessage = string.Empty;

        if (!TryModifyValue(uploadContext, pluginWebFile, sheetGuid, ref errorMessage)) {
            // Failures are logged rather than reported back, since this method has no result.
            Logger.LogError(StringTable.Get(-1738744449) + errorMessage, null);
        }
    }

    public override string GetTextValue(PluginWeb_File file) {
        PluginWeb_Property pluginWebProperty = GetProperty(file);

        if (pluginWebProperty != null) {
            return pluginWebProperty.TextValue;
        }

        return string.Empty;
    }

    public override bool IsSupported(UploadContext uploadContext, List<PluginWeb_File> pluginWebFiles) {
        return true;
    }
}
