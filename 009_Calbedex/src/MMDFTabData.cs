/*
 * Defines three column types for an upload dialog, each a BoxProperty that reads and writes a
 * per-file PluginWeb_Property found through GetFileProperty. The first wraps an external
 * PropertyDefinition: it takes names, ids and value kind from it, fills file values in UpdateFiles
 * from a discipline mapping plus either the file store or a sheet-name lookup, and converts
 * incoming values by kind (text, date parsed per CAD program, dropdown key) in SetValue. The other
 * two are fixed read-only text columns: one caches element properties built from import messages,
 * the other mirrors each file's IFC configuration. Callers fill values with UpdateFiles, write
 * them with TrySetValue and read them back with GetDisplayValue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Properties;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using CustomPropertyId = Calbedex.Plugins.Core.Upload.Dialog.Properties.CustomPropertyId;

/// <summary>
/// Column backed by a PropertyDefinition; every descriptive getter forwards to it, so name, id,
/// required asset types and value kind all follow the definition.
/// </summary>
internal sealed class BoxFolderProperty : BoxProperty
{
    private readonly PropertyDefinition source;
    private readonly int defaultPriority;
    private readonly int sortOrder;
    
    /// <summary>
    /// Priority defaults to 99 and order to 100; GetColumnWidth returns the order argument and
    /// GetSortPriority returns the priority.
    /// </summary>
    public BoxFolderProperty(PropertyDefinition definition, int priority = 99, int order = 100)
    {
        this.source = definition;
        this.defaultPriority = priority;
        this.sortOrder = order;
    }
    
    public override string GetPropertyName() => source.GetName();
    public override Identifier2 GetMasterId() => source.GetId();
    public override List<ModelType> GetRequiredForAssetTypes() => source.ReadItems();
    public override int GetColumnWidth() => sortOrder;
    public override int GetSortPriority() => defaultPriority;
    public override bool CanSort() => IsSupportedType(source);
    public override PropertyDataType GetPropertyType() => source.ReadValueKind();
    
    public override PluginWeb_Property? CreatePropertyDefinition() => PluginWeb_Property.From(source, null);

    /// <summary>
    /// When the discipline mapping has an entry for this column's id and that entry lacks a
    /// specific marker text, the column is locked with a message built from the current program
    /// type and the mapped value. Otherwise the definition's flag decides, with an empty reason
    /// when editable and a fixed text when not.
    /// </summary>
    public override bool CheckEditable(UploadPluginBase e, PluginWeb_File o, out string? result)
        {
            string propertyGuid = CollectionExtensions2.ToKeyString(GetMasterId());
            
            
            if (e.UploadModel().Disciplines.TryLookupValue(propertyGuid, out string? value))
            {
                
                
                if (!value.Contains(StringTable.kjf(1874072445)))
                {
                    BimSoftware programType = CadSession.GetProgramType();
                    result = MessageCatalog.CreateFromStringPairF(programType.ToString(), value).Render();
                    return false;
                }
            }

            result = source.ReadFlag() ? string.Empty : StringTable.kjf(1874072428);
            return source.ReadFlag();
        }

    /// <summary>
    /// Returns false unless the file has a folder id and the folder list is non-empty. Only the
    /// first folder is searched, as the root of the tree. Drawings and views check the folder's
    /// drawing requirement list, models check its model list, and any other asset type is never
    /// required.
    /// </summary>
    public override bool IsRequired(List<PluginWeb_Folder>? e, PluginWeb_File o)
    {
        if (o?.BoxData?.FolderId == null || e == null || e.Count <= 0)
        {
            return false;
        }
        
        PluginWeb_Folder rootFolder = e[0];
        
        PluginWeb_Folder? foundFolder = FolderPath.FindFolder(rootFolder, (long)o.BoxData.FolderId.Value);
        
        if (foundFolder == null)
        {
            return false;
        }
        
        bool isInDrawingFolder = (o.FileAssetType == ModelType.Drawing || o.FileAssetType == ModelType.View) && foundFolder.RequiredDrawingMetaData.Contains(GetMasterId());
        bool isInModelFolder = o.FileAssetType == ModelType.Model && foundFolder.RequiredModelMetaData.Contains(GetMasterId());
        return isInDrawingFolder || isInModelFolder;
    }

    public override bool IsAvailable(UploadPluginBase e) => true;
    /// <summary>
    /// Without a mapping for this column, or when the mapping equals either of two reserved values,
    /// files are left untouched.
    /// </summary>
    public override void UpdateFiles(UploadPluginBase e, List<PluginWeb_File>? o)
    {
        string propertyGuid = CollectionExtensions2.ToKeyString(GetMasterId());

        if (!e.UploadModel().Disciplines.TryLookupValue(propertyGuid, out string boxFileCategoryString))
        {
            return;
        }

        if (boxFileCategoryString.Equals(StringTable.kjf(1874071299)) || boxFileCategoryString.Equals(StringTable.kjf(1874070870)))
        {
            return;
        }

        // Find metadata id in pairs
        Identifier2? metadataTemplateId = UploadPropertyMapper.GetReadonlyProperties().Find(pair => pair.Value == boxFileCategoryString)?.Key;

        // Find existing metadata on the Box
        Dictionary<string, string> existingMetadata = new Dictionary<string, string>();

        // The file store is read only when no template id matched. When one did, the dictionary
        // stays empty, so every file takes its value from the sheet-name lookup.
        if (!metadataTemplateId.HasValue)
        {
            FileLogger.Debug($"{StringTable.kjf(1874072371)}{propertyGuid}{StringTable.kjf(1874072304)}{boxFileCategoryString}");
            existingMetadata = e.FileStore().GetValues(boxFileCategoryString);
        }
        
        foreach (PluginWeb_File pluginWeb_File in o!)
        {
            PluginWeb_Property? property = GetFileProperty(pluginWeb_File);
            
            if (property == null)
            {
                continue;
            }

            // Store values are keyed by the file's native GUID; a missing entry with no template
            // id leaves the value null.
            if (!existingMetadata.TryGetValue(pluginWeb_File.NativeFileGuid, out string? existingMetadataValue)
                && metadataTemplateId.HasValue)
            {
                existingMetadataValue = DropdownBuilder.GetSheetNumberedName(pluginWeb_File, metadataTemplateId.Value);
            }
            
            // Dropdown values arrive as display text, but FindDropdownEntry matches on Key, so the
            // display text is translated to its entry key first; no match gives null.
            if (property.PropertyType == PropertyDataType.List)
            {
                existingMetadataValue = property?.DropdownValue?.Entries?.Find(entry => entry.DisplayValue == existingMetadataValue)?.Key;
            }

            // A null value becomes an empty string, which clears a text value and, for dropdowns,
            // makes FindDropdownEntry return null so the selection is cleared.
            SetValue(property!, existingMetadataValue ?? string.Empty);
        }
    }
    
    /// <summary>
    /// Returns false without setting error when the file has no property; conversion failures
    /// inside SetValue are logged, and the result is still true.
    /// </summary>
    protected override bool TrySetValue(UploadPluginBase e, PluginWeb_File o, PluginWeb_Property? property, object value,
        ref string? error)
        {
            if (property != null)
            {
                SetValue(property, value);
                return true;
            }
                                
            return false;
        }
    

    public override List<CustomPropertyId> GetCustomPropertyIds()
    {
        return [CustomPropertyId.BoxFolderPropertyConfig];
    }

    /// <summary>
    /// Only a change to the file-category column triggers this, because the category affects
    /// whether the folder's requirement lists apply; IsRequired is recomputed for that one file.
    /// </summary>
    protected override void OnChildChanged(UploadPluginBase e, BoxProperty currentUpdate, PluginWeb_File nativeFile,
        object value)
    {
        if (currentUpdate != null && Identifier2.Boxxe_FileCategory == currentUpdate.GetMasterId())
        {
            // Update isRequired when Category has changed
            PluginWeb_Property? property = GetFileProperty(nativeFile);
            if (property != null)
            {
                property.IsRequired = IsRequired(e?.UploadModel()?.GetFolders(), nativeFile);
            }   
        }
    }

    /// <summary>
    /// The branch follows the definition's value kind, not the property's own type. Any exception
    /// is logged and swallowed, so the property keeps whatever it held before the failing
    /// assignment.
    /// </summary>
    private void SetValue(PluginWeb_Property property, object value)
    {
        try
        {
            switch (source.ReadValueKind())
            {
                case PropertyDataType.Text:
                    property.TextValue = Convert.ToString(value);
                    break;

                case PropertyDataType.Date:
                    property.DateTimeValue = ParseDate(value);
                    break;
                
                case PropertyDataType.List:
                    property.DropdownValue.SelectedEntry = FindDropdownEntry(property, value);
                    break;

                default:
                    FileLogger.Warn(string.Format(StringTable.kjf(1874072292), source.ReadValueKind()));
                    break;
            }
        }
        catch (Exception ex)
        {
            FileLogger.Error(string.Format(StringTable.kjf(1874072228),  value, property?.PropertyName ?? null, property?.PropertyType), ex);
        }
    }

    /// <summary>
    /// Null yields null, a boxed DateTime passes through unchanged, and anything else is parsed
    /// from its ToString text; an exception is logged and gives null.
    /// </summary>
    public static DateTime? ParseDate(object value)
    {
        DateTime? result = null;

        try
        {
            if (value == null)
            {
                result = null;
            }
            else if (value.GetType() == typeof(DateTime))
            {
                result = value as DateTime?;
            }
            else
            {
                result = ParseDateString(value.ToString()!);
            }
        }
        catch (Exception e)
        {
            FileLogger.Error(string.Format(StringTable.kjf(1874072079),value, value?.GetType()), e);
            result = null;
        }

        return result;
    }

    /// <summary>
    /// Empty or null text yields null. The text must match one of the current program's formats
    /// exactly, read with the current culture; the parsed clock time is only marked UTC, not
    /// converted, so 14:30 local text becomes 14:30 UTC.
    /// </summary>
    private static DateTime? ParseDateString(string value)
    {
        if (EnumHelpers.IsEmptyOrNull(value))
        {
            return null;
        }

        BimSoftware currentSource = CadSession.GetProgramType();
        string[] dateTimeFormat = GetDateFormats(currentSource);
        
        if (DateTime.TryParseExact(value, dateTimeFormat, CultureInfo.CurrentCulture,
            DateTimeStyles.None, out DateTime dateAndTime)) 
        { 
            return DateTime.SpecifyKind(dateAndTime, DateTimeKind.Utc);
        }

        FileLogger.Warn(string.Format(StringTable.kjf(1874072063), value, currentSource));
        return null;
    }

    /// <summary>
    /// The formats are tried together, and a match on any one succeeds. One program has a single
    /// format, the other three; any other program gets an empty array, so no text can match and the
    /// date ends up null.
    /// </summary>
    private static string[] GetDateFormats(BimSoftware source)
    {
        switch (source)
        {
            case BimSoftware.Revit:
                string revit = StringTable.kjf(1874071972);
                return [revit];
            case BimSoftware.Tekla:
                string tWithTimeFormat = StringTable.kjf(1874071893);
                string tWithTimeFormatMilliseconds = StringTable.kjf(1874071931);
                string planningDateFormat = StringTable.kjf(1874071914);
                return [tWithTimeFormat, tWithTimeFormatMilliseconds, planningDateFormat];
            default:
                FileLogger.Debug(string.Format(StringTable.kjf(1874071906), source));
                return Array.Empty<string>();
        }
    }

    /// <summary>
    /// A missing property yields an empty string, but null inner values pass through as null. Dates
    /// are written with the invariant culture, while ParseDateString reads with the current
    /// culture.
    /// </summary>
    public override string? GetDisplayValue(PluginWeb_File e)
    {
        PluginWeb_Property? property = GetFileProperty(e);
        if (property == null)
        {
            return string.Empty;
        }

        switch (source.ReadValueKind())
        {
            case PropertyDataType.Text:
                return property.TextValue;

            case PropertyDataType.Date:
                return property.DateTimeValue?.ToString(CultureInfo.InvariantCulture);

            case PropertyDataType.List:
                return property.DropdownValue?.SelectedEntry?.DisplayValue;

            default:
                FileLogger.Warn(string.Format(StringTable.kjf(1874072292), source.ReadValueKind()));
                return string.Empty;
        }
    }

    public override bool ValidateFiles(UploadPluginBase e, List<PluginWeb_File> o) => true;

    /// <summary>
    /// These are the same three kinds SetValue and GetDisplayValue handle, so only columns whose
    /// values can round-trip are sortable.
    /// </summary>
    private static bool IsSupportedType(PropertyDefinition definition)
    {
        switch (definition.ReadValueKind())
        {
            case PropertyDataType.Text:
            case PropertyDataType.Date:
            case PropertyDataType.List:
                return true;
            default:
                return false;
        }
    }
    
    /// <summary>
    /// Returns null, which clears the selection, when the property has no entries or the value's
    /// text is empty. Matching is exact on Key: the value 5 becomes "5" and matches only an entry
    /// keyed "5". The current selection is returned directly when its key already matches.
    /// </summary>
    private BoxPropertyDropdownEntry? FindDropdownEntry(PluginWeb_Property property, object value)
    {
        List<BoxPropertyDropdownEntry>? entries = property?.DropdownValue?.Entries;
        if (EnumHelpers.IsEmptyOrNull(entries))
        {
            FileLogger.Trace(StringTable.kjf(1874071773) + property?.PropertyName + StringTable.kjf(1874071800));
            return null;
        }

        string key = Convert.ToString(value);
        if (EnumHelpers.IsEmptyOrNull(key))
        {
            FileLogger.Trace(StringTable.kjf(1874071773) + property?.PropertyName + StringTable.kjf(1874071689));
            return null;
        }

        BoxPropertyDropdownEntry? selectedEntry = property?.DropdownValue?.SelectedEntry;
        if (selectedEntry?.Key == key)
        {
            return selectedEntry;
        }

        return entries?.Find(e => e.Key == key);
    }
}

internal sealed partial class ModelPropertyDefinition : BoxProperty
{
    /// <summary>
    /// Cache filled by UpdateFiles from the import result; it stays null until then.
    /// </summary>
    private List<ElementProperty>? propertyEntries;

    public override string GetPropertyName() => MessageCatalog.MessageTemplate157.Render();
    public override Identifier2 GetMasterId() => Identifier2.IfcModelConfig;
    public override List<ModelType> GetRequiredForAssetTypes() => new List<ModelType>{ ModelType.Model };
    public override int GetColumnWidth() => 200;
    public override int GetSortPriority() => 3;
    public override bool CanSort() => true;
    public override PropertyDataType GetPropertyType() => PropertyDataType.Text;
    
    public List<ElementProperty>? GetProperties() => propertyEntries;
    public void SetProperties(List<ElementProperty> value) => propertyEntries = value;

    public override string GetNonEditableReason() => MessageCatalog.MessageTemplate162.Render();

    /// <summary>
    /// New per-file properties start with no text or dropdown value; the text is set later through
    /// TrySetValue.
    /// </summary>
    public override PluginWeb_Property? CreatePropertyDefinition() => new()
    {
        PropertyName = GetPropertyName(),
        PropertyDefinitionMasterID = GetMasterId(),
        PropertyType = GetPropertyType(),
        RequiredForAssetTypes = GetRequiredForAssetTypes(),
        TextValue = null,
        DropdownValue = null,
        AdditionalText = null,
    };

    /// <summary>
    /// Never editable; the reason is left empty here because GetNonEditableReason supplies the
    /// message.
    /// </summary>
    public override bool CheckEditable(UploadPluginBase e, PluginWeb_File o, out string? result)
    {
        result = string.Empty;
        return false;
    }
    public override bool IsRequired(List<PluginWeb_Folder>? e, PluginWeb_File o) => false;
    public override bool IsAvailable(UploadPluginBase e) => true;
    /// <summary>
    /// Builds the cache once from the import result's messages, one ElementProperty each, and
    /// rebuilds only while it is null or empty; the file list is not used and no per-file value
    /// changes.
    /// </summary>
    public override void UpdateFiles(UploadPluginBase e, List<PluginWeb_File>? o)
    {
        if (EnumHelpers.IsEmptyOrNull(GetProperties()))
        {
            List<ViewOptions2> viewOptions = e.GetImportResult().GetMessages();
            SetProperties(viewOptions.Select(viewOption => new ElementProperty(viewOption)).ToList());
        }
    }

    /// <summary>
    /// Stores the text form of any value and always reports success.
    /// </summary>
    protected override bool TrySetValue(UploadPluginBase e, PluginWeb_File o, PluginWeb_Property? property, object value, ref string? error)
    {
        property!.TextValue = Convert.ToString(value);
        return true;
    }

    public override string? GetDisplayValue(PluginWeb_File e)
    {
        PluginWeb_Property? property = GetFileProperty(e);

        if (property != null)
        {
            return property.TextValue;
        }

        return string.Empty;
    }

    public override bool ValidateFiles(UploadPluginBase e, List<PluginWeb_File> o) => true;
}

/// <summary>
/// Read-only text column for IFC files; IsAvailable is false, and width and sort priority are zero.
/// </summary>
internal sealed class IfcPropertyDefinition : BoxProperty
{
    public override string GetPropertyName() => MessageCatalog.MessageTemplate166.Render();
    public override Identifier2 GetMasterId() => Identifier2.Calbedex_FileName;
    public override List<ModelType> GetRequiredForAssetTypes() => new List<ModelType>{ ModelType.IFC };
    public override int GetColumnWidth() => 0;
    public override int GetSortPriority() => 0;
    public override bool CanSort() => false;
    public override PropertyDataType GetPropertyType() => PropertyDataType.Text;

    public override string GetNonEditableReason() => MessageCatalog.MessageTemplate163.Render();

    public override PluginWeb_Property? CreatePropertyDefinition() => new()
    {
        PropertyName = GetPropertyName(),
        PropertyDefinitionMasterID = GetMasterId(),
        PropertyType = GetPropertyType(),
        TextValue = null,
        RequiredForAssetTypes = GetRequiredForAssetTypes(),
        DropdownValue = null,
    };

    /// <summary>
    /// Each file with a property gets its IFC configuration, or a fixed fallback text when that is
    /// null or empty; files without a property are skipped.
    /// </summary>
    public override void UpdateFiles(UploadPluginBase e, List<PluginWeb_File>? o)
    {
        foreach (PluginWeb_File pluginWeb_File in o!)
        {
            PluginWeb_Property? property = GetFileProperty(pluginWeb_File);
            if (property == null)
            {
                continue;
            }

            property.TextValue = !string.IsNullOrEmpty(pluginWeb_File.IFCConfiguration)
                            ? pluginWeb_File.IFCConfiguration
                            : StringTable.kjf(1874098971);
        }
    }

    public override bool CheckEditable(UploadPluginBase e, PluginWeb_File o, out string? result)
    {
        result = string.Empty;
        return false;
    }
    public override bool IsRequired(List<PluginWeb_Folder>? e, PluginWeb_File o) => false;
    public override bool IsAvailable(UploadPluginBase e) => false;
    /// <summary>
    /// Unlike the other columns, a missing property produces an error text that names the file's
    /// native CAD name.
    /// </summary>
    protected override bool TrySetValue(UploadPluginBase e, PluginWeb_File o, PluginWeb_Property? property, object value,
        ref string? error)
    {
        if (property != null)
        {
            property.TextValue = Convert.ToString(value)!;
            return true;
        }
        error = StringTable.kjf(1874095919) + o.NativeCadName + StringTable.kjf(1874078226);
        return false;
    }

    /// <summary>
    /// Returns null rather than an empty string when the file has no property.
    /// </summary>
    public override string? GetDisplayValue(PluginWeb_File e)
    {
        PluginWeb_Property? property = GetFileProperty(e);
        return property?.TextValue;
    }

    public override bool ValidateFiles(UploadPluginBase e, List<PluginWeb_File> o) => true;
}
