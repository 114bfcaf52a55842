/*
 * Adapts one CAD_BoxProperty to the FileUploadHandler contract. Name, definition id, asset types
 * and type are read straight from the wrapped property, while Priority and Category come from the
 * constructor. Values reach a file's PluginWeb_Property in two ways: in bulk through ApplyToFiles,
 * which takes them from the project's sync mapping for this definition, or one at a time through
 * ApplyValue. Both paths go through UpdateValue, which converts the raw value by property type.
 * Editability depends on the sync mapping and on the wrapped IsEditable flag, and the required
 * flag is recomputed from folder metadata when the handler with definition -996 is applied to a
 * file.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class CadBoxPropertyHandler : FileUploadHandler
{
    /// <summary>
    /// Wrapped definition; every property-level answer except Priority and Category is read from
    /// it.
    /// </summary>
    private readonly CAD_BoxProperty boxProperty;
    private readonly int maxOrder;
    private readonly int minOrder;

    /// <summary>
    /// rowSpan is stored as minOrder and returned by Category, and sortOrder is stored as maxOrder
    /// and returned by Priority, so a handler built with defaults has Category 99 and Priority 100.
    /// </summary>
    public CadBoxPropertyHandler(CAD_BoxProperty boxProp, int rowSpan = 99, int sortOrder = 100)
    {
        this.boxProperty = boxProp;
        this.minOrder = rowSpan;
        this.maxOrder = sortOrder;
    }

    public override string Name => boxProperty.PropertyName;

    public override EntityId PropertyDefinition => boxProperty.PropertyDefinitionMasterID;

    public override List<DocumentKind> AllowedAssetTypes => AssetTypeExtensions.ToAssetKinds(boxProperty.RequiredForAssetTypes);

    public override int Priority => maxOrder;

    public override int Category => minOrder;

    /// <summary>
    /// True for Text, Integer, Float, Boolean, Date and Long; Enum and any other type give false.
    /// </summary>
    public override bool IsMultiValued => IsSupportedBoxPropertyType(boxProperty);

    public override PropertyTypeEnum PropertyType => boxProperty.PropertyType;

    public override PluginWeb_Property CreateProperty()
    {
        return PluginWeb_Property.From(boxProperty);
    }

    /// <summary>
    /// A sync mapping for this definition overrides the wrapped flag: if one exists and lacks the
    /// resolved marker text, the property is locked and the message names the current CAD program
    /// and the mapping. With no mapping, or when the marker is present, the result is the wrapped
    /// IsEditable, with an empty message when editable.
    /// </summary>
    public override bool IsEditableFor(
      UploadCoordinator app,
      PluginWeb_File file,
      out string message)
    {
        string key = PropertyExtensions.ToHandleString(PropertyDefinition);
        string str;
        if (app.GetProjectState().SyncMappings.TryGetValue(key, out str))
        {
            if (!str.Contains(StringResolver.Resolve(539573073)))
            {
                CadProgram e = PluginSession.GetProgramType();
                message = Localizer.Translate(StringResolver.Resolve(539573056), new object[] { e.ToString(), str });
                return false;
            }
        }
        message = this.boxProperty.IsEditable ? string.Empty : StringResolver.Resolve(539572982);
        return this.boxProperty.IsEditable;
    }

    public override bool IsPropertyEditableForFile(UploadCoordinator app)
    {
        return true;
    }

    /// <summary>
    /// Required only when the file's Box folder, searched for from the first folder in the list,
    /// lists this definition in the metadata set for the file's kind: drawing metadata for Drawing
    /// and View, model metadata for Model. Any missing input, a folder that is not found, or any
    /// other kind gives false.
    /// </summary>
    public override bool IsRequiredIn(List<PluginWeb_Folder> folders, PluginWeb_File file)
    {
        if (file == null || file.BoxData?.FolderId == null || folders == null || folders.Count <= 0)
            return false;
        PluginWeb_Folder pluginWebFolder = FolderPathResolver.FindFolderById(folders[0], file.BoxData.FolderId.Value);
        if (pluginWebFolder == null)
            return false;
        bool isDrawingPropertyRequired = (file.FileAssetType == DocumentKind.Drawing || file.FileAssetType == DocumentKind.View) && pluginWebFolder.RequiredDrawingMetaData.Contains(PropertyDefinition);
        bool isModelPropertyRequired = file.FileAssetType == DocumentKind.Model && pluginWebFolder.RequiredModelMetaData.Contains(PropertyDefinition);
        return isDrawingPropertyRequired || isModelPropertyRequired;
    }

    /// <summary>
    /// Fills this property on every file from the sync mapping. No mapping, or a mapping equal to
    /// either of two resolved values, leaves the files untouched. A mapping that matches a fixed
    /// key value gives each file its sheet-aware name for that key; otherwise per-file values come
    /// from the parameter mapper, keyed by native file GUID. Example: mapping "Title" is not among
    /// the fixed values and the mapper returns {A: "X"}; file A gets "X", and file B, absent from
    /// the map, gets an empty string.
    /// </summary>
    public override void ApplyToFiles(UploadCoordinator app, List<PluginWeb_File> files)
    {
        string key = PropertyExtensions.ToHandleString(PropertyDefinition);
        string item;
        if (!app.GetProjectState().SyncMappings.TryGetValue(key, out item))
            return;
        if (item.Equals(StringResolver.Resolve(539564280)) || item.Equals(StringResolver.Resolve(539565899)))
            return;
        // Null when no fixed entry has this mapping as its value, which selects the
        // parameter-mapper path below.
        EntityId? keyValueRpcIdString = PropertyRpcMapper.GetFixedKeyValues().Find(x => x.Value == item)?.Key;
        Dictionary<string, string> tempValues = new Dictionary<string, string>();
        if (!keyValueRpcIdString.HasValue)
        {
            Logger.LogDebug(StringResolver.Resolve(539572797) + key + StringResolver.Resolve(539572858) + item, null);
            tempValues = app.GetParameterMapper().GetMappingValues(item);
        }
        foreach (PluginWeb_File pluginWebFile in files)
        {
            PluginWeb_Property pluginWebProperty = this.FindPropertyFor(pluginWebFile);
            if (pluginWebProperty != null)
            {
                string str = null;
                // When a fixed key was found, tempValues stays empty, so this lookup always misses
                // and the sheet-aware name is used.
                if (!tempValues.TryGetValue(pluginWebFile.NativeFileGuid, out str))
                {
                    if (keyValueRpcIdString.HasValue)
                        str = FileMappingResolver.GetSheetAwareName(pluginWebFile, keyValueRpcIdString.Value);
                }
                this.UpdateValue(pluginWebProperty, str ?? string.Empty);
            }
        }
    }

    /// <summary>
    /// Stores the value through UpdateValue without any editability check; message is left
    /// unchanged, and only a null property fails.
    /// </summary>
    protected override bool ApplyValue(
      UploadCoordinator app,
      PluginWeb_File file,
      PluginWeb_Property p,
      object value,
      ref string message)
    {
        if (p == null)
            return false;
        this.UpdateValue(p, value);
        return true;
    }

    public override List<CustomPropertyId> GetCustomPropertyIds()
    {
        return new List<CustomPropertyId>()
        {
            CustomPropertyId.BoxFolderPropertyConfig
        };
    }

    /// <summary>
    /// Runs after a handler is applied to a file; only a handler with definition -996 triggers a
    /// recompute of this property's IsRequired for that file. A null app or project state passes
    /// null folders, which makes the file not required.
    /// </summary>
    protected override void OnPropertyApplied(
      UploadCoordinator app,
      FileUploadHandler pluginWebProperty,
      PluginWeb_File file,
      object value)
    {
        if (pluginWebProperty == null || (long)pluginWebProperty.PropertyDefinition != -996L)
            return;
        PluginWeb_Property property = this.FindPropertyFor(file);
        if (property == null)
            return;
        property.IsRequired = this.IsRequiredIn(app?.GetProjectState()?.GetAssetTypeConfigurationFolders(), file);
    }

    /// <summary>
    /// Converts raw according to the wrapped property's type and writes it into p. Any exception is
    /// logged with the raw value and the property, so a conversion that throws partway can leave p
    /// partly updated.
    /// </summary>
    private void UpdateValue(PluginWeb_Property p, object raw)
    {
        try
        {
            PropertyTypeEnum propertyType = this.boxProperty.PropertyType;
            switch (propertyType)
            {
                case PropertyTypeEnum.Date:
                    // A raw value that is neither a DateTime nor date text leaves DateTimeValue
                    // null and TextValue empty.
                    DateTime parsedDate;
                    // A boxed DateTime is used as it is; any other value goes through its string
                    // form and DateTime.TryParse.
                    p.DateTimeValue = raw as DateTime? ?? (DateTime.TryParse(Convert.ToString(raw), out parsedDate) ? parsedDate : (DateTime?)null);
                    p.TextValue = p.DateTimeValue.HasValue ? p.DateTimeValue.Value.ToLongDateString() : string.Empty;
                    break;
                case PropertyTypeEnum.Enum:
                    // Without dropdown entries the value is dropped and only an info line is
                    // logged.
                    if (p?.DropdownValue?.Entries == null)
                    {
                        Logger.LogInfo(StringResolver.Resolve(539572846) + p?.PropertyName + StringResolver.Resolve(539572809), null);
                        break;
                    }
                    string stringValue = Convert.ToString(raw);
                    // Matches on entry Key against the string form of raw; no match clears the
                    // selection and sets TextValue empty.
                    p.DropdownValue.SelectedEntry = p.DropdownValue.Entries.Find(e => e.Key == stringValue);
                    p.TextValue = p.DropdownValue.SelectedEntry != null ? p.DropdownValue.SelectedEntry.DisplayValue : string.Empty;
                    break;
                default:
                    if (propertyType == PropertyTypeEnum.Text)
                    {
                        p.TextValue = Convert.ToString(raw);
                        break;
                    }
                    // Integer, Float, Boolean, Long and any other non-Text type are not stored
                    // here; only a warning naming the type is logged.
                    Logger.LogWarning(string.Format(StringResolver.Resolve(539572652), this.boxProperty.PropertyType), null);
                    break;
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(string.Format(StringResolver.Resolve(539572716), raw, p?.PropertyName, p?.PropertyType), ex);
        }
    }

    /// <summary>
    /// A missing property gives an empty string, while an unset Date or Enum value gives null.
    /// Dates are formatted with DateTime.ToString, not the long date form that UpdateValue writes
    /// to TextValue.
    /// </summary>
    public override string GetDisplayString(PluginWeb_File file)
    {
        PluginWeb_Property property = this.FindPropertyFor(file);
        if (property == null)
            return string.Empty;
        switch (this.boxProperty.PropertyType)
        {
            case PropertyTypeEnum.Text:
                return property.TextValue;
            case PropertyTypeEnum.Date:
                DateTime? dateTimeValue = property.DateTimeValue;
                if (dateTimeValue.HasValue)
                    return dateTimeValue.GetValueOrDefault().ToString();
                return null;
            case PropertyTypeEnum.Enum:
                CAD_DropdownEntry selectedEntry = property.DropdownValue.SelectedEntry;
                if (selectedEntry != null)
                    return selectedEntry.ToString();
                return null;
            default:
                Logger.LogWarning(string.Format(StringResolver.Resolve(539572652), this.boxProperty.PropertyType), null);
                return string.Empty;
        }
    }

    public override bool ValidateFiles(UploadCoordinator app, List<PluginWeb_File> files)
    {
        return true;
    }

    private bool IsSupportedBoxPropertyType(CAD_BoxProperty prop)
    {
        switch (prop.PropertyType)
        {
            case PropertyTypeEnum.Text:
            case PropertyTypeEnum.Integer:
            case PropertyTypeEnum.Float:
            case PropertyTypeEnum.Boolean:
            case PropertyTypeEnum.Date:
            case PropertyTypeEnum.Long:
                return true;
            default:
                return false;
        }
    }
}
