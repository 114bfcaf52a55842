/*
 * Supplies two upload properties for CAD files. The dropdown property's ApplyToFiles looks up each
 * file's native model or drawing in the upload context. It fills a dropdown with that file's
 * catalog items or CAD file records and preselects the entry matching the compiled model's or
 * drawing's formatted identifier. TrySetValue later changes the selection by entry key, and the
 * static helpers read the selection back from a file. The text property copies per-file values
 * from the context's text value store onto files in AssignTextValues, and GetDisplayValue only
 * works once that pass has marked the provider populated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Dropdown property that links models, IFC files and drawings to the CAD model they originate from.
/// </summary>
internal sealed class CadFileLinkProperty : PropertyProviderBase
{
    #region Constants

    /// <summary>
    /// The static readers below pass this fixed id to GetPropertyIfExists, so it must stay the id
    /// that CreateProperty stamps on the property.
    /// </summary>
    private const EntityId PROPERTY_ID = (EntityId)(-997L);
    private const PropertyKind PROPERTY_TYPE = PropertyKind.List;

    /// <summary>
    /// Builds a new placeholder record on every call, with a localized name and an empty Guid.
    /// AddUnassignedEntry and IsUnassigned both derive a key from GetHashCode of such a record.
    /// </summary>
    private static CadFileRecord CreateUnassignedRecord()
    {
        CadFileRecord record = new CadFileRecord()
        {
            Name = Localizer.Translate(StringTable.Get(-1738743048)),
            Guid = string.Empty,
        };
        record.SetTag(StringTable.Get(-1738754823));
        return record;
    }

    #endregion

    #region Property definitions

    /// <summary>
    /// Returns a new list on each call, and CreateProperty stores it as RequiredForAssetTypes.
    /// </summary>
    public override List<AssetType> GetRequiredAssetTypes()
    {
        return new List<AssetType>()
        {
            AssetType.Model,
            AssetType.IFC,
            AssetType.Drawing
        }; // List of Asset types to which this property will be applied
    }
    public override int GetMaxTextLength() { return 150; }
    public override int GetSortOrder() { return 10; }
    public override bool IsVisible() { return true; }

    public override PropertyKind GetPropertyType() { return PROPERTY_TYPE; }
    public override EntityId GetPropertyDefinitionId() { return PROPERTY_ID; }
    public override string GetPropertyName() { return Localizer.Translate(StringTable.Get(-1738743168)); }

    public override bool IsAvailableFor(UploadContext context) { return true; }

    /// <summary>
    /// The property starts with no dropdown and no text. ApplyToFiles fills both.
    /// </summary>
    public override PluginWeb_Property CreateProperty()
    {
        return new PluginWeb_Property
        {
            PropertyName = GetPropertyName(),
            PropertyDefinitionMasterID = GetPropertyDefinitionId(),
            RequiredForAssetTypes = GetRequiredAssetTypes(),

            PropertyType = GetPropertyType(),
            DropdownValue = null,
            TextValue = null,
        };
    }

    /// <summary> Accept default. </summary>
    public override bool TryValidateFile(
        UploadContext context,
        PluginWeb_File file,
        out string message
    )
    {
        message = string.Empty;
        return true;
    }

    /// <summary>
    /// A null file gives null from the null-conditional call, which is not true, so the result is
    /// false. Only files whose IsModel returns true pass.
    /// </summary>
    public override bool IsApplicableToFile(
        List<PluginWeb_Folder> subFoldersPresent,
        PluginWeb_File file
    )
    {
        if(file?.IsModel() == true)
            return true;

        return false;
    }

    public override bool CanApplyToFiles(
        UploadContext context,
        List<PluginWeb_File> files
    )
    {
        return true;
    }
    #endregion

    #region Extra helper functions

    /// <summary>
    /// If the file, property, dropdown or selection is missing, selectedKey is null. A null key
    /// never equals the string from ToString, so the result is false.
    /// </summary>
    public static bool IsUnassigned(PluginWeb_File file)
    {
        string selectedKey = GetSelectedDropdownEntry(file)?.Key;
        return selectedKey == CreateUnassignedRecord().GetHashCode().ToString();
    }

    public static string GetDropdownDisplayValue(PluginWeb_File file)
    {
        // This and the two readers below return null as soon as the file, the property, its
        // dropdown or its selection is missing.
        PluginWeb_Property linkDropdown = file?.GetPropertyIfExists(PROPERTY_ID);
        return linkDropdown?.DropdownValue?.SelectedEntry?.DisplayValue;
    }

    public static string GetDropdownEntryId(PluginWeb_File file)
    {
        PluginWeb_Property linkDropdown = file?.GetPropertyIfExists(PROPERTY_ID);
        return linkDropdown?.DropdownValue?.SelectedEntry?.Id;
    }

    public static BoxPropertyDropdownEntry GetSelectedDropdownEntry(PluginWeb_File file)
    {
        PluginWeb_Property linkDropdown = file?.GetPropertyIfExists(PROPERTY_ID);
        return linkDropdown?.DropdownValue?.SelectedEntry;
    }
    #endregion

    public override void ApplyToFiles(
        UploadContext context,
        List<PluginWeb_File> files
    )
    {
        // Each file is handled on its own. A file where no link property is found is skipped
        // without any log.
        foreach(PluginWeb_File file in files)
        {
            // Find the compiled model, such that it can be selected in the dropdown
            CadModelRecord foundCompiledModel = context
                .GetCadCatalog()
                .GetModelRecords()
                .FirstOrDefault(c =>
                       c.GetGuid() == file.SourceModelGuid
                    || c.GetGuid() == file.NativeFileGuid
                );

            PluginWeb_Property linkDropdown = GetPropertyForFile(file);
            if (linkDropdown is null)
                continue;

            if (file.FileAssetType == AssetType.Model)
            {
                // A model file builds its dropdown from its own native model file.
                ModelFile modelFile = context.GetNativeFiles().GetModelFile(
                    file.NativeFileGuid
                );
                ArgumentGuard.NotNull(
                    modelFile,
                    StringTable.Get(-1738743122),
                    string.Empty
                );
                PopulateModelDropdown(linkDropdown, modelFile, GetModelIdentifier(foundCompiledModel));
            }
            else if (file.FileAssetType == AssetType.IFC)
            {
                // An IFC file takes the first model-type file in the catalog's Files list as its
                // item source. Preselection still uses the compiled model found for this IFC file.
                // If the catalog has no model file, only a debug line is logged and the property
                // keeps no dropdown.
                PluginWeb_File correctFile = context
                    .GetCadCatalog()
                    .Files
                    .Find(innerFile => innerFile.FileAssetType == AssetType.Model);
                if (correctFile != null)
                {
                    ModelFile modelFile = context.GetNativeFiles().GetModelFile(
                        correctFile.NativeFileGuid
                    );
                    ArgumentGuard.NotNull(
                        modelFile,
                        StringTable.Get(-1738743122),
                        string.Empty
                    );
                    PopulateModelDropdown(linkDropdown, modelFile, GetModelIdentifier(foundCompiledModel));
                }
                else
                {
                    Logger.LogDebug(StringTable.Get(-1738743211) + file.NativeCadName + StringTable.Get(-1738743265), null);
                }
            }
            else if (file.FileAssetType == AssetType.Drawing)
            {
                DrawingFile drawingFile = context.GetNativeFiles().GetDrawingFile(
                    file.NativeFileGuid
                );
                ArgumentGuard.NotNull(
                    drawingFile,
                    StringTable.Get(-1738743358),
                    string.Empty
                );

                // The identifier comes from the drawing record with the same native guid. It is
                // formatted the same way as a model identifier so it can match entry ids. With no
                // record it is null and the default selection applies.
                DrawingRecord foundDrawing = context.GetCadCatalog().GetDrawingRecords().FirstOrDefault(f =>
                    f.GetGuid() == file.NativeFileGuid
                );
                string modelIdentifier = foundDrawing != null
                    ? NameFormatter.Format(foundDrawing.GetIdentifier())
                    : null;
                PopulateDrawingDropdown(linkDropdown, drawingFile, modelIdentifier);
            }

            // This warning fires when no branch set a dropdown, for example an IFC file with no
            // model in the catalog or an asset type outside the three handled ones.
            if(linkDropdown.DropdownValue == null)
            {
                Logger.LogWarning(StringTable.Get(-1738743417) + file.NativeCadName + StringTable.Get(-1738743368), null);
            }
        }
    }

    /// <summary>
    /// Returns null when no compiled model was found, and PopulateModelDropdown then skips the
    /// identifier match.
    /// </summary>
    private static string GetModelIdentifier(CadModelRecord model)
    {
        return model != null ? NameFormatter.Format(model.GetIdentifier()) : null;
    }

    /// <summary>
    /// The selection is chosen in order: the entry whose Id equals modelIdentifier, then the item
    /// selected in the model, then the first entry. For example, with entries A, B, C, item B
    /// selected in the model and an identifier "X" that matches nothing, B is selected. With no
    /// entries the selection stays null.
    /// </summary>
    private void PopulateModelDropdown(
        PluginWeb_Property propertyToOperateOn,
        ModelFile modelFile,
        string modelIdentifier
    )
    {
        BoxPropertyDropdown drop = DropdownFactory.Create<CatalogItem>(modelFile.GetCatalogItems());

        // The selection is cleared so that the null checks below reflect only the choices made
        // here.
        drop.SelectedEntry = null;

        CatalogItem selectedItem = modelFile.GetCatalogItems().Find(item => item.IsSelected());

        // Mark the entry of the item that is currently selected in the model
        BoxPropertyDropdownEntry selectedItemEntry = drop.Entries.Find(entry => entry.Id == selectedItem?.Guid);
        if (selectedItemEntry != null)
        {
            // The property name is written into this entry's Details whatever entry ends up
            // selected.
            selectedItemEntry.Details = GetPropertyName();
        }

        if (!string.IsNullOrEmpty(modelIdentifier))
        {
            BoxPropertyDropdownEntry modelDropdownEntry = drop.Entries.Find(
                entry => entry.Id == modelIdentifier
            );

            if (modelDropdownEntry != null)
            {
                drop.SelectedEntry = modelDropdownEntry;
            }
        }

        // If no other solution works, start by the first element
        if (drop.SelectedEntry == null)
        {
            if (selectedItemEntry != null)
            {
                drop.SelectedEntry = selectedItemEntry;
            }
            else
            {
                drop.SelectedEntry = drop.Entries.Count > 0 ? drop.Entries[0] : null;
            }
        }

        propertyToOperateOn.DropdownValue = drop;
        // The text mirrors the selection and is null when the dropdown has no entries.
        propertyToOperateOn.TextValue = drop.SelectedEntry?.DisplayValue;
    }

    private void PopulateDrawingDropdown(
        PluginWeb_Property propertyToOperateOn,
        DrawingFile drawingFile,
        string modelIdentifier
    )
    {
        // With no drawing or no CAD files, the method logs an error and leaves the property
        // unchanged.
        if (drawingFile?.GetCadFiles() == null)
        {
            Logger.LogError(
                string.Format(StringTable.Get(-1738743471), propertyToOperateOn.PropertyName, typeof(DrawingFile)),
                null
            );
            return;
        }

        if (propertyToOperateOn == null)
        {
            Logger.LogError(StringTable.Get(-1738743525), null);
            return;
        }

        // Populate
        BoxPropertyDropdown drop = DropdownFactory.Create<CadFileRecord>(drawingFile.GetCadFiles());
        // The placeholder entry is added to a dropdown built from the drawing's CAD file records.
        AddUnassignedEntry(drop);
        if(modelIdentifier != null)
        {
            // Select the entry of the model that the drawing belongs to
            BoxPropertyDropdownEntry modelDropdownEntry = drop.Entries.Find(entry => entry?.Id == modelIdentifier);
            if(modelDropdownEntry != null)
            {
                drop.SelectedEntry = modelDropdownEntry;
            }
            else
            {
                // If the identifier matches no entry, a warning is logged and the fallback below
                // picks the first entry.
                Logger.LogWarning(
                    StringTable.Get(-1738743616) + drawingFile.Name + StringTable.Get(-1738743597) + modelIdentifier + StringTable.Get(-1738743652),
                    null);
            }
        }

        if (drop.SelectedEntry == null)
        {
            drop.SelectedEntry = drop.Entries.Count > 0 ? drop.Entries[0] : null;
        }

        // The subtle font is used when the selected entry has no Id. Unlike the model dropdown,
        // the text falls back to an empty string rather than null.
        propertyToOperateOn.IsFontSubtle = string.IsNullOrEmpty(drop.SelectedEntry?.Id);
        propertyToOperateOn.DropdownValue = drop;
        propertyToOperateOn.TextValue = drop.SelectedEntry?.DisplayValue ?? string.Empty;
    }

    private static void AddUnassignedEntry(BoxPropertyDropdown drop)
    {
        // The key is built with the same expression that IsUnassigned compares against.
        string key = CreateUnassignedRecord().GetHashCode().ToString();
        DropdownFactory.AddEntry(drop, key, CreateUnassignedRecord().Name, null, CreateUnassignedRecord().Guid);
    }

    /// <summary>
    /// The value is converted to a string and matched against entry Keys; a value of 42 looks for
    /// the key "42". If no entry matches, the method returns false and the selection is left as it
    /// was. If the property is null, the method appends to message and returns false.
    /// </summary>
    protected override bool TrySetValue(
        UploadContext context,
        PluginWeb_File file,
        PluginWeb_Property property,
        object value,
        ref string message
    )
    {
        bool isValid = false;
        if(property != null)
        {
            string valueKey = Convert.ToString(value);
            BoxPropertyDropdownEntry foundEntry = property.DropdownValue.Entries.Find(entry =>
                entry.Key == valueKey);
            if(foundEntry is null)
            {
                return false;
            }
            property.IsFontSubtle = String.IsNullOrEmpty(foundEntry.Id);
            property.DropdownValue.SelectedEntry = foundEntry;
            property.TextValue = foundEntry.DisplayValue;
            isValid = true;
        }
        else
        {
            message += StringTable.Get(-1738761059) + file.NativeCadName + StringTable.Get(-1738743742);
        }

        return isValid;
    }

    public override string GetDisplayValue(PluginWeb_File file)
    {
        return GetDropdownDisplayValue(file);
    }

    public override bool TryReadValue(PluginWeb_File file, PluginWeb_Property property, out string message)
    {
        bool isRead = base.TryReadValue(file, property, out message);
        if (!isRead)
        {
            // On failure, the base message is replaced with a localized one.
            message = Localizer.Translate(StringTable.Get(-1738743681));
        }
        return isRead;
    }
}

/// <summary>
/// Free-text property whose values per file come from the upload settings.
/// </summary>
internal sealed class CustomTextProperty : PropertyProviderBase
{
    /// <summary>
    /// Every field is set once in the constructor and never changes afterwards.
    /// </summary>
    private readonly string _propertyName;
    private readonly EntityId _propertyId;
    private readonly PropertyKind _propertyType;
    private readonly List<AssetType> _requiredAssetTypes;
    private readonly int _maxTextLength;
    private readonly int _sortOrder;
    private readonly bool _isVisible;
    private readonly bool _needsRefresh;

    public CustomTextProperty(string propertyName)
    {
        _propertyName = propertyName;
        // The id is derived by hashing the name, so two instances with the same name share an id.
        // GetPropertyIfExists then finds a property created by either of them.
        _propertyId = (EntityId)IdHasher.Hash(propertyName);
        _propertyType = PropertyKind.Text;
        _requiredAssetTypes = new List<AssetType>() { AssetType.Drawing, AssetType.Model, AssetType.View };
        _isVisible = true;
        // int.MaxValue as the sort order gives these properties the largest sort value of any
        // provider.
        _sortOrder = int.MaxValue;
        _maxTextLength = 150;
        _needsRefresh = true;
    }

    public override string GetPropertyName() { return _propertyName; }
    public override EntityId GetPropertyDefinitionId() { return _propertyId; }
    public override PropertyKind GetPropertyType() { return _propertyType; }
    public override List<AssetType> GetRequiredAssetTypes() { return _requiredAssetTypes; }
    public override int GetMaxTextLength() { return _maxTextLength; }
    public override int GetSortOrder() { return _sortOrder; }
    public override bool IsVisible() { return _isVisible; }
    public override bool NeedsRefresh() { return _needsRefresh; }
    public override bool IsFilterable() { return true; }
    public override string GetCategory() { return Localizer.Translate(StringTable.Get(-1738745949)); }

    /// <summary>
    /// IsFontSubtle is set on each new property, and the text is filled in by AssignTextValues.
    /// </summary>
    public override PluginWeb_Property CreateProperty()
    {
        return new PluginWeb_Property
        {
            PropertyName = GetPropertyName(),
            PropertyDefinitionMasterID = GetPropertyDefinitionId(),
            RequiredForAssetTypes = GetRequiredAssetTypes(),
            PropertyType = GetPropertyType(),
            IsFontSubtle = true,
        };
    }

    public override void AssignTextValues(
        UploadContext context,
        List<PluginWeb_File> files
    )
    {
        // Values are written only while the provider is not yet marked populated.
        if (!HasBeenPopulated())
        {
            Dictionary<string, string> fileIdToExpectedValue = context
                .GetTextValueStore()
                .GetValuesByFileId(GetPropertyName());
            foreach (PluginWeb_File file in files)
            {
                // A file missing from the store leaves expectedValue null. Null and blank values
                // are skipped, so any existing property keeps its old text. For example, the store
                // {"g1":"A","g2":" "} sets g1 to A and leaves g2 untouched.
                fileIdToExpectedValue.TryGetValue(file.NativeFileGuid, out string expectedValue);
                if (string.IsNullOrWhiteSpace(expectedValue))
                    continue;

                PluginWeb_Property propertyExistsOnFile = file.GetPropertyIfExists(GetPropertyDefinitionId());
                if (propertyExistsOnFile != null)
                {
                    propertyExistsOnFile.TextValue = expectedValue;
                    continue;
                }

                // A file that lacks the property gets a fresh one carrying the value.
                PluginWeb_Property p = CreateProperty();
                p.TextValue = expectedValue;
                file.Properties.Add(p);
            }
        }

        // _needsRefresh is true for every instance, so the first call marks the provider populated
        // and later calls skip the assignment.
        if (NeedsRefresh())
        {
            SetPopulated(true);
        }
    }

    protected override bool TrySetValue(
        UploadContext context,
        PluginWeb_File file,
        PluginWeb_Property property,
        object value,
        ref string message
    )
    {
        // Values can only come from the text value store, so setting and applying them directly
        // throw.
        throw new NotSupportedException(StringTable.Get(-1738746002));
    }

    public override bool CanApplyToFiles(UploadContext context, List<PluginWeb_File> files)
    {
        throw new NotSupportedException(StringTable.Get(-1738746002));
    }

    public override string GetDisplayValue(PluginWeb_File file)
    {
        // Calling this before AssignTextValues has marked the provider populated throws.
        if (!HasBeenPopulated())
            throw new InvalidStateException(StringTable.Get(-1738746094));

        // A file skipped for a blank value has no such property, so GetPropertyIfExists
        // returns null here and null is returned as the display value.
        return file
            .GetPropertyIfExists(GetPropertyDefinitionId())
            ?.TextValue;
    }

    /// <summary>
    /// The property is not offered for manual use. It is unavailable, applies to no file, fails
    /// validation with an empty message, and always reads successfully.
    /// </summary>
    public override bool IsAvailableFor(UploadContext context) { return false; }

    public override bool TryValidateFile(UploadContext context, PluginWeb_File file, out string message)
    {
        message = string.Empty;
        return false;
    }

    public override bool IsApplicableToFile(
        List<PluginWeb_Folder> subFoldersPresent,
        PluginWeb_File file
    )
    {
        return false;
    }

    public override bool TryReadValue(PluginWeb_File file, PluginWeb_Property property, out string message)
    {
        message = string.Empty;
        return true;
    }
}
