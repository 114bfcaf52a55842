/*
 * Describes a read-only text column that shows, for drawings and views, a synced date resolved
 * through LevelMappingHelper. UpdateFiles loads an item store from the session document and the
 * upload model, and registers its primary items. On first use it fills a cached CopiedRecord list
 * from the import result's messages. For each file it then resolves a record and writes either a
 * formatted title and amount or an invalid-file message. TrySetValue looks up records in that same
 * cached list by GUID. OnChildChanged reacts to active-view changes by converting the chosen
 * dropdown entry into a value for TrySetValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.Dialog.Properties;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using CustomPropertyId = Calbedex.Plugins.Core.Upload.Dialog.Properties.CustomPropertyId;

sealed class GpsSyncedDateProperty : BoxProperty
{
    /// <summary>
    /// A random GUID created once per type initialization marks the "none" selection.
    /// OnChildChanged passes it and TrySetValue recognises it, and being random it is not expected
    /// to equal any record's GUID.
    /// </summary>
    private static readonly string NoneValue = Guid.NewGuid().ToString();

    private readonly string displayName;
    private readonly string subtleSyncAdditionalText;
    private readonly string notValidFileSyncMessage;
    /// <summary>
    /// This record cache is shared by UpdateFiles, TrySetValue and OnChildChanged, and can also be
    /// replaced through SetItems.
    /// </summary>
    private List<CopiedRecord> items;

    public GpsSyncedDateProperty()
    {
        displayName = MessageCatalog.MessageTemplate158.Render();
        subtleSyncAdditionalText = MessageCatalog.MessageTemplate075.Render();
        notValidFileSyncMessage = MessageCatalog.MessageTemplate159.Render();
    }
    
    public override string GetPropertyName() => displayName;

    public override Identifier2 GetMasterId() => Identifier2.SyncedDate;
    public override List<ModelType> GetRequiredForAssetTypes()
        => new() { ModelType.Drawing, ModelType.View };

    public override int GetColumnWidth() => 125;

    public override int GetSortPriority() => 11;

    public override bool CanSort() => true;

    public override PropertyDataType GetPropertyType() => PropertyDataType.Text;

    public List<CopiedRecord> GetItems() => items;

    public void SetItems(List<CopiedRecord> value)
    {
        items = value;
    }

    public override string GetNonEditableReason() => MessageCatalog.MessageTemplate161.Render();
    
    public override PluginWeb_Property CreatePropertyDefinition()
    {
        var p = new PluginWeb_Property
        {
            PropertyName = GetPropertyName(),
            RequiredForAssetTypes = GetRequiredForAssetTypes(),
            PropertyDefinitionMasterID = GetMasterId(),
            PropertyType = GetPropertyType(),
            TextValue = null,
            DropdownValue = null,
            AdditionalText = null,
        };
        return p;
    }
    
    public override bool CheckEditable(
        UploadPluginBase context,
        PluginWeb_File file,
        out string errorMessage)
    {
        errorMessage = string.Empty;
        return false;
    }

    public override bool IsRequired(
        List<PluginWeb_Folder> folders,
        PluginWeb_File file)
    {
        return false;
    }

    /// <summary>
    /// Unlike the sub-discipline column, this one is shown regardless of file contents.
    /// </summary>
    public override bool IsAvailable(UploadPluginBase context) => true;

    /// <summary>
    /// Declares the active-view custom property, matching the ActiveView check in OnChildChanged.
    /// </summary>
    public override List<CustomPropertyId> GetCustomPropertyIds()
        => new() { CustomPropertyId.ActiveViewPropertyId };

    public override void UpdateFiles(
        UploadPluginBase context,
        List<PluginWeb_File> propertyChangeFiles)
    {
        // The store is loaded once per call and reused for every file in the loop.
        var itemStore = ComparisonHelpers.LoadUploadModel(
            context.GetSession().GetToolbar().GetDocument(),
            context.UploadModel());
        LevelMappingHelper.RegisterEntries(itemStore.GetPrimaryItems());

        // Records are built only when the cache is null or empty, so a list from SetItems or an
        // earlier call is kept.
        if (EnumHelpers.IsEmptyOrNull(GetItems()))
        {
            var viewOptions = context.GetImportResult().GetMessages();
            SetItems(viewOptions.Select(o => new CopiedRecord(o)).ToList());
        }
        
        foreach (var file in propertyChangeFiles)
        {
            LevelMappingHelper.ProcessFile(
                context.GetImportResult(),
                context.UploadModel().Disciplines,
                file,
                itemStore.GetPrimaryItems(),
                itemStore.GetSecondaryItems(),
                GetItems());

            var syncDate = LevelMappingHelper.FindLevelForFile(
                context.GetImportResult(),
                file,
                GetItems());

            // Files with no resolved record, or without this property, are skipped and keep their
            // current values.
            if (syncDate == null) continue;
            var property = GetFileProperty(file);
            if (property == null) continue;

            // AdditionalText is only ever set here, never cleared, so a note from an earlier pass
            // stays if the record is no longer new.
            if (syncDate.GetIsNewLevel())
            {
                property.AdditionalText = subtleSyncAdditionalText;
            }

            if (syncDate.GetIsIgnored())
            {
                property.TextValue = notValidFileSyncMessage;
                property.IsFontSubtle = true;
            }
            else
            {
                // Uses .Value, so a resolved, non-ignored record must carry an amount here.
                // TrySetValue instead falls back to 0.
                property.TextValue = BoxDropdownBuilder.FormatValueWithUnit(
                    syncDate.ResolvedItem.GetTitle(),
                    syncDate.ResolvedItem.GetAmount().Value);
            }
        }
    }

    protected override bool TrySetValue(
        UploadPluginBase context,
        PluginWeb_File file,
        PluginWeb_Property appProperty,
        object value,
        ref string errorMessage)
    {
        // A null value becomes an empty string and, like the none sentinel, clears the text and
        // note. The subtle font is reset first, and only the ignored branch turns it back on.
        var guidToMatch = Convert.ToString(value);
        appProperty.IsFontSubtle = false;
        if (string.IsNullOrEmpty(guidToMatch) || guidToMatch == NoneValue)
        {
            appProperty.TextValue = string.Empty;
            appProperty.AdditionalText = null;
            return true;
        }

        // Find returns the first record with a matching GUID, so duplicates resolve to the
        // earliest entry.
        var record = GetItems().Find(r => r.Guid == guidToMatch);
        
        if (record == null)
        {
            // On failure the text and note are left as they were, and the unmatched GUID is
            // appended to the error.
            errorMessage = $"{IFCResources.ModelSyncDateDateAssetNotFoundError}{guidToMatch}";
            return false;
        }
        
        // Clears any earlier new-level note before either branch writes its result.
        appProperty.AdditionalText = null;
        if (record.GetIsIgnored())
        {
            appProperty.TextValue = notValidFileSyncMessage;
            appProperty.IsFontSubtle = true;
            return true;
        }

        appProperty.TextValue = BoxDropdownBuilder.FormatValueWithUnit(
            record.ResolvedItem.GetTitle(),
            record.ResolvedItem.GetAmount().GetValueOrDefault());

        if (record.GetIsNewLevel())
        {
            appProperty.AdditionalText = subtleSyncAdditionalText;
        }

        return true;
    }

    protected override void OnChildChanged(
        UploadPluginBase context,
        BoxProperty sourceProperty,
        PluginWeb_File webFile,
        object value)
    {
        // Only active-view changes on non-model files are handled. All other notifications are
        // ignored.
        if (sourceProperty.GetMasterId() != Identifier2.ActiveView || webFile.IsModel()) return;

        var setActiveValue = string.Empty;

        // A "none" dropdown choice maps to the sentinel so that TrySetValue clears the property.
        if (FileMappingProvider.HasNoneDropdownValue(webFile))
        {
            setActiveValue = NoneValue;
        }
        else
        {
            var selectedId = FileMappingProvider.GetSelectedEntryId(webFile);
            var options = context.GetImportResult().FindRow(webFile.NativeFileGuid)?.GetItems();
            // A missing import row, item list or matching entry leaves setActiveValue empty, which
            // also clears. Otherwise the entry's ItemCode is passed on to be matched against
            // record GUIDs.
            var option = options?.Find(o => o.Guid == selectedId);
            if (option != null)
            {
                setActiveValue = option.ItemCode ?? string.Empty;
            }
        }

        var message = string.Empty;
        // A failed set is only logged as a warning, and the property keeps whatever TrySetValue
        // left.
        if (!TrySetValue(context, webFile, setActiveValue, ref message))
        {
            FileLogger.Warn(
                $"{IFCResources.PreparationTools_SetSyncDateValueForActiveViewFailedError}{message}",
                null);
        }
    }

    public override string GetDisplayValue(PluginWeb_File file)
    {
        var property = GetFileProperty(file);
        // Returns an empty string rather than null when the file has no property.
        return property == null ? string.Empty : property.TextValue;
    }

    public override bool ValidateFiles(
        UploadPluginBase context,
        List<PluginWeb_File> files) => true;
}
