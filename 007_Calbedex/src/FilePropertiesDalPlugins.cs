/*
 * Two property handlers for the upload dialog. FolderPropertyMapping wraps an IFileNode and fills
 * each file's text, date or dropdown value, either from the folder property cache or from per-file
 * values that the controller context returns. FileNamePropertyMapping keeps each file's display
 * name and rewrites the file's upload FileName to match. Both follow the PluginPropertyHandler
 * pattern: PopulateValues fills a batch of files, TrySetValue applies an edit, and GetFileValue
 * reads the value back as text. The folder mapping recomputes its required flag when the handler
 * with definition id -996 changes, and it parses dates with formats chosen by the current CAD
 * program.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Properties;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using static Calbedex.Plugins.Core.Upload.Dialog.Properties.CustomPropertyId;

/// <summary>
/// Maps a folder property definition onto the matching file property (text, date or list).
/// </summary>
internal sealed class FolderPropertyMapping : PluginPropertyHandler
{
    /// <summary>
    /// Supplies the name, definition id, asset types and field type. SetPropertyValue and
    /// GetFileValue switch on this node's field type, not on the PluginWeb_Property's own
    /// PropertyType.
    /// </summary>
    private readonly IFileNode propertySource;
    /// <summary>
    /// Returned by GetColumnWidth and set from the constructor's type argument, 100 by default.
    /// </summary>
    private readonly int maxLength;
    /// <summary>
    /// Returned by GetSortPriority and set from the constructor's id argument, 99 by default.
    /// </summary>
    private readonly int minLength;

    /// <summary>
    /// The id argument is stored as the group and the type argument as the order, so a caller
    /// passing (5, 10) gets GetSortPriority() == 5 and GetColumnWidth() == 10.
    /// </summary>
    public FolderPropertyMapping(IFileNode header, int id = 99, int type = 100)
    {
        propertySource = header;
        minLength = id;
        maxLength = type;
    }

    public override string GetHandlerName()
    {
        return propertySource.GetName();
    }

    public override EntityId GetDefinitionId()
    {
        return propertySource.GetUser();
    }

    public override List<ViewFileType> GetAssetTypes()
    {
        return propertySource.GetFileTypes();
    }

    public override int GetColumnWidth()
    {
        return maxLength;
    }

    public override int GetSortPriority()
    {
        return minLength;
    }

    public override bool CanSort()
    {
        // Sorting is allowed only when the node's field type is Text, Date or List.
        return IsSupportedFieldType(propertySource);
    }

    public override FieldType GetDataKind()
    {
        return propertySource.GetFieldType();
    }

    public override PluginWeb_Property CreateProperty()
    {
        return PluginWeb_Property.From(propertySource, null);
    }

    /// <summary>
    /// There are two gates. If the session knows a definition name for this id and that name lacks
    /// a particular resource string, editing is refused with a message built from the CAD program
    /// and the name. An unknown definition name skips this gate, and editability then depends only
    /// on whether the source node is selected.
    /// </summary>
    public override bool CheckEditable(UploadControllerBase controller, PluginWeb_File file, out string explainError)
    {
        string headerName = PropertyListExtensions.ToIdString(GetDefinitionId());
        if (controller.GetSession2().PropertyDefinitions.TryGetDefinitionName(headerName, out var extensions))
        {
            if (!extensions.Contains(ResourceStringLoader.LookupString(1372579196)))
            {
                var cadProgram = CadSessionState.GetCadProgram();
                explainError = MessageFactory.FromStringPairSlotAlt(cadProgram.ToString(), extensions).ToText();
                return false;
            }
        }

        // The explanation is empty when the node is selected and a fixed resource message
        // otherwise.
        explainError = propertySource.IsSelected() ? string.Empty : ResourceStringLoader.LookupString(1372579155);
        return propertySource.IsSelected();
    }

    public override bool IsRequiredInFolders(List<PluginWeb_Folder> itemSelectedFolders, PluginWeb_File file)
    {
        // No required values if we cannot find them
        if (file == null || file.BoxData == null || file.BoxData.FolderId == null)
        {
            return false;
        }

        // Also no required values without a selected folder
        if (itemSelectedFolders == null || itemSelectedFolders.Count <= 0)
        {
            return false;
        }

        // Find the folder in the selected folder tree that holds the file being edited
        var activeSelectedFolder = FolderPathBuilder.FindFolder(itemSelectedFolders[0], file.BoxData.FolderId.Value);
        if (activeSelectedFolder == null)
        {
            return false;
        }

        // Determine if this property is required based on the folder settings and the file asset type
        var required1 = (file.FileAssetType == ViewFileType.Drawing || file.FileAssetType == ViewFileType.View) && activeSelectedFolder.RequiredDrawingMetaData.Contains(GetDefinitionId());
        var required2 = file.FileAssetType == ViewFileType.Model && activeSelectedFolder.RequiredModelMetaData.Contains(GetDefinitionId());
        return required1 || required2;
    }

    public override bool IsAvailable(UploadControllerBase controller)
    {
        return true;
    }

    public override void PopulateValues(UploadControllerBase controller, List<PluginWeb_File> items)
    {
        // Get the property definition name of the property being edited
        var headerName = PropertyListExtensions.ToIdString(GetDefinitionId());
        // If the session does not know a definition name for this id, nothing is populated and
        // existing values stay as they are.
        if (!controller.GetSession2().PropertyDefinitions.TryGetDefinitionName(headerName, out var elementIdTypeName))
        {
            return;
        }

        // Two specific definition names are skipped entirely, leaving the files' current values
        // untouched.
        if (elementIdTypeName.Equals(ResourceStringLoader.LookupString(1372584250)) || elementIdTypeName.Equals(ResourceStringLoader.LookupString(1372584837)))
        {
            return;
        }

        // Collect the properties for files to set
        var matchingDropdownPropertyId = BoxCache.GetFolderProperties().Find(match => match.Value == elementIdTypeName)?.Key;
        var fileTypeToFilePropertyNameToDropdownName = new Dictionary<string, string>();

        // Without a known folder property, query the values per file
        if (!matchingDropdownPropertyId.HasValue)
        {
            Logger.LogDebug(string.Concat(ResourceStringLoader.LookupString(1372579114), headerName, ResourceStringLoader.LookupString(1372579055), elementIdTypeName), null);
            fileTypeToFilePropertyNameToDropdownName = controller.GetContext().GetFileValuesByDefinition(elementIdTypeName);
        }

        // Update files to match them
        foreach (var item in items)
        {
            var property = FindProperty(item);
            if (property == null)
            {
                continue;
            }

            string elementIdTypeValue1;
            // A per-file value takes precedence, and ResolveSheetName is used only when a cached
            // key exists. If neither source yields a value, the value stays null and is written as
            // an empty string.
            if (!fileTypeToFilePropertyNameToDropdownName.TryGetValue(item.NativeFileGuid, out elementIdTypeValue1) && matchingDropdownPropertyId.HasValue)
            {
                elementIdTypeValue1 = PropertyMappingHelper.ResolveSheetName(item, matchingDropdownPropertyId.Value);
            }

            // Dropdowns are set by key, so turn the display text into the matching key
            if (property.PropertyType == FieldType.List)
            {
                var displayText = elementIdTypeValue1;
                // If no entry's display text matches, the key becomes null and then the empty
                // string, and FindDropdownEntry returns null, which clears the selection.
                elementIdTypeValue1 = property?.DropdownValue?.Entries?.Find(entry => entry.DisplayValue == displayText)?.Key;
            }

            // Passing an empty string gives "" for text, null for dates (ParseDateText rejects
            // empty text) and no selected entry for lists.
            SetPropertyValue(property, elementIdTypeValue1 ?? string.Empty);
        }
    }

    /// <summary>
    /// The overridable code to set a property, if applicable
    /// </summary>
    protected override bool TrySetValue(UploadControllerBase controller, PluginWeb_File file, PluginWeb_Property property, object value, ref string error)
    {
        // Reports success whenever the property exists, even if SetPropertyValue logged a failure,
        // because that method catches its own exceptions.
        if (property != null)
        {
            SetPropertyValue(property, value);
            return true;
        }

        return false;
    }

    public override List<CustomPropertyId> GetCustomPropertyIds()
    {
        return new List<CustomPropertyId>() { CustomPropertyId.BoxFolderPropertyConfig };
    }

    protected override void OnDependencyChanged(UploadControllerBase controller, PluginPropertyHandler changedHandler, PluginWeb_File file, object value)
    {
        // Only a change in the handler whose definition id is -996 triggers this, and it updates
        // just the required flag, not the value.
        if (changedHandler != null && (long)changedHandler.GetDefinitionId() == -996L)
        {
            var property = FindProperty(file);
            if (property != null)
            {
                // A null controller or session gives a null folder list, which IsRequiredInFolders
                // turns into false.
                property.IsRequired = IsRequiredInFolders(controller?.GetSession2()?.GetSelectedFolders(), file);
            }
        }
    }

    /// <summary>
    /// Writes the value according to the node's field type. Any exception is logged instead of
    /// thrown, so a list property whose DropdownValue is null ends in the catch and keeps its old
    /// state.
    /// </summary>
    private void SetPropertyValue(PluginWeb_Property property, object value)
    {
        try
        {
            switch (propertySource.GetFieldType())
            {
                case FieldType.Text:
                    property.TextValue = Convert.ToString(value);
                    break;
                case FieldType.Date:
                    property.DateTimeValue = ParseDate(value);
                    break;
                case FieldType.List:
                    property.DropdownValue.SelectedEntry = FindDropdownEntry(property, value);
                    break;
                default:
                    Logger.LogWarning(string.Format(ResourceStringLoader.LookupString(1372579035), propertySource.GetFieldType()), null);
                    break;
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372578971), value, property?.PropertyName, property?.PropertyType), ex);
        }
    }

    /// <summary>
    /// Null returns null and a boxed DateTime is returned as is, with its Kind kept. Anything else
    /// goes through ToString and format parsing, so the string form of a date comes back marked
    /// Utc.
    /// </summary>
    public static DateTime? ParseDate(object value)
    {
        try
        {
            if (value == null)
            {
                return null;
            }

            if (value.GetType() == typeof(DateTime))
            {
                return value as DateTime?;
            }

            return ParseDateText(value.ToString());
        }
        catch (Exception ex)
        {
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372578894), value, value?.GetType()), ex);
            return null;
        }
    }

    /// <summary>
    /// The exact formats depend on the CAD program and are read with the current culture.
    /// SpecifyKind only labels the result Utc without shifting it, so a parsed 14:00 stays 14:00.
    /// Text matching no format is logged and returns null.
    /// </summary>
    private static DateTime? ParseDateText(string text)
    {
        if (EnumHelpers.IsNullOrEmpty(text))
        {
            return null;
        }

        var cadProgram = CadSessionState.GetCadProgram();
        var formats = GetDateFormats(cadProgram);
        if (DateTime.TryParseExact(text, formats, CultureInfo.CurrentCulture, DateTimeStyles.None, out var parsed))
        {
            return DateTime.SpecifyKind(parsed, DateTimeKind.Utc);
        }

        Logger.LogWarning(string.Format(ResourceStringLoader.LookupString(1372579838), text, cadProgram), null);
        return null;
    }

    /// <summary>
    /// Revit has one accepted format and Tekla has three, any of which TryParseExact may match.
    /// ArchiCad, Navisworks and every other program are logged and get an empty list.
    /// </summary>
    private static string[] GetDateFormats(CadProgram cadProgram)
    {
        switch (cadProgram)
        {
            case CadProgram.Revit:
                return new[] { ResourceStringLoader.LookupString(1372579739) };
            case CadProgram.Tekla:
                return new[]
                {
                    ResourceStringLoader.LookupString(1372579716),
                    ResourceStringLoader.LookupString(1372579682),
                    ResourceStringLoader.LookupString(1372579665)
                };
            case CadProgram.ArchiCad:
            case CadProgram.Navisworks:
            default:
                Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372579673), cadProgram), null);
                return Array.Empty<string>();
        }
    }

    public override string GetFileValue(PluginWeb_File file)
    {
        var property = FindProperty(file);
        if (property == null)
        {
            return string.Empty;
        }

        // A missing date returns null rather than the empty string that a missing property
        // returns.
        switch (propertySource.GetFieldType())
        {
            case FieldType.Text:
                return property.TextValue;
            case FieldType.Date:
                {
                    var date = property.DateTimeValue;
                    if (!date.HasValue)
                    {
                        return null;
                    }
                    // Dates are written with the invariant culture, not the current culture that
                    // ParseDateText parses with.
                    return date.GetValueOrDefault().ToString(CultureInfo.InvariantCulture);
                }
            case FieldType.List:
                return property.DropdownValue?.SelectedEntry?.DisplayValue;
        }

        // A field type outside Text, Date and List is logged and read as an empty string.
        Logger.LogWarning(string.Format(ResourceStringLoader.LookupString(1372579035), propertySource.GetFieldType()), null);
        return string.Empty;
    }

    public override bool ValidateFiles(UploadControllerBase controller, List<PluginWeb_File> items)
    {
        return true;
    }

    private static bool IsSupportedFieldType(IFileNode node)
    {
        var fieldType = node.GetFieldType();
        return fieldType == FieldType.Text || fieldType == FieldType.Date || fieldType == FieldType.List;
    }

    /// <summary>
    /// Treats the value as an entry key. An empty entry list or an empty key returns null, which
    /// clears the selection. When the current selection already has that key, that same object is
    /// returned without a search. For example, with entries A and B, B selected and value "B", the
    /// existing B is returned. Otherwise the first entry with a matching key is used, or null if
    /// none matches.
    /// </summary>
    private BoxPropertyDropdownEntry FindDropdownEntry(PluginWeb_Property property, object value)
    {
        var entries = property?.DropdownValue?.Entries;
        if (EnumHelpers.IsNullOrEmpty(entries))
        {
            Logger.LogTrace(string.Concat(ResourceStringLoader.LookupString(1372579612), property?.PropertyName, ResourceStringLoader.LookupString(1372579559)), null);
            return null;
        }

        var selectedKey = Convert.ToString(value);
        if (EnumHelpers.IsNullOrEmpty(selectedKey))
        {
            Logger.LogTrace(string.Concat(ResourceStringLoader.LookupString(1372579612), property?.PropertyName, ResourceStringLoader.LookupString(1372579504)), null);
            return null;
        }

        var selectedEntry = property?.DropdownValue?.SelectedEntry;
        if (selectedEntry != null && selectedEntry.Key == selectedKey)
        {
            return selectedEntry;
        }

        return entries?.Find(entry => entry.Key == selectedKey);
    }
}

/// <summary>
/// Text property holding the display name of a file, which also drives the uploaded file name.
/// </summary>
internal sealed class FileNamePropertyMapping : PluginPropertyHandler
{
    public override string GetHandlerName()
    {
        return MessageFactory.FileNameLabel.ToText();
    }

    public override EntityId GetDefinitionId()
    {
        // A fixed id that is not taken from any file node.
        return (EntityId)(-991L);
    }

    public override List<ViewFileType> GetAssetTypes()
    {
        return new List<ViewFileType>() { ViewFileType.Model, ViewFileType.IFC, ViewFileType.Drawing, ViewFileType.View };
    }

    public override int GetColumnWidth()
    {
        return 425;
    }

    public override int GetSortPriority()
    {
        return 1;
    }

    public override bool CanSort()
    {
        return true;
    }

    public override FieldType GetDataKind()
    {
        return FieldType.Text;
    }

    /// <summary>
    /// Built by hand rather than from a node. The property lists all four asset types, starts with
    /// no text, and is edited by double-click.
    /// </summary>
    public override PluginWeb_Property CreateProperty()
    {
        var pProperty = new PluginWeb_Property();
        pProperty.PropertyName = GetHandlerName();
        pProperty.RequiredForAssetTypes = GetAssetTypes();
        pProperty.PropertyDefinitionMasterID = GetDefinitionId();
        pProperty.PropertyType = GetDataKind();
        pProperty.TextValue = null;
        pProperty.DropdownValue = null;
        pProperty.DoubleClickToEdit = true;
        return pProperty;
    }

    public override bool IsAvailable(UploadControllerBase controller)
    {
        return true;
    }

    public override bool CheckEditable(UploadControllerBase controller, PluginWeb_File file, out string explainError)
    {
        explainError = string.Empty;
        // Model files cannot be renamed here and no explanation is ever given; every other file is
        // editable.
        return !file.IsModel();
    }

    public override bool IsRequiredInFolders(List<PluginWeb_Folder> itemSelectedFolders, PluginWeb_File file)
    {
        return false;
    }

    public override void PopulateValues(UploadControllerBase controller, List<PluginWeb_File> items)
    {
        // Key/value pairs that are matched to files by NativeFileGuid.
        var myDictionary = PropertyMappingHelper.BuildFileKeyValues(controller, GetDefinitionId(), items);
        foreach (var item in items)
        {
            var property = FindProperty(item);
            if (property == null)
            {
                continue;
            }

            try
            {
                var elementIdTypeValue3 = myDictionary.Find(a => a.Key == item.NativeFileGuid);
                string name = null;
                // Only when both key and value are non-empty is the stored value used and the
                // upload FileName rewritten. Otherwise the display name is derived from the
                // current FileName, which is left unchanged.
                if (!string.IsNullOrEmpty(elementIdTypeValue3?.Key) && !string.IsNullOrEmpty(elementIdTypeValue3?.Value))
                {
                    name = UploadNameValueToDisplayName(elementIdTypeValue3.Value);
                    property.TextValue = name;
                    item.FileName = UploadPathFromFileName(name, item);
                }
                else
                {
                    var filenameToDisplayName = UploadNameValueToDisplayName(item.FileName);
                    property.TextValue = filenameToDisplayName;
                }
            }
            catch (Exception ez)
            {
                // A failure for one file is logged with its name, and the loop moves on to the
                // next file.
                Logger.LogError(string.Concat(ResourceStringLoader.LookupString(1372577076), item.FileName), ez);
            }
        }
    }

    /// <summary>
    /// A null, empty or whitespace-only box name falls back to the native CAD name.
    /// </summary>
    private static string GetBoxOrNativeName(PluginWeb_File file)
    {
        var boxName = file.BoxData?.BoxName;
        if (string.IsNullOrWhiteSpace(boxName))
        {
            return file.NativeCadName;
        }

        return boxName;
    }

    /// <summary>
    /// The passed property is ignored and the file's own property is looked up. Clearing the text
    /// restores the box or native name. The display text and the upload FileName are updated
    /// together, so they stay in step.
    /// </summary>
    protected override bool TrySetValue(UploadControllerBase controller, PluginWeb_File file, PluginWeb_Property pName, object value, ref string error)
    {
        var text = Convert.ToString(value);
        var pProperty = FindProperty(file);
        if (pProperty == null)
        {
            return false;
        }

        var fallbackName = GetBoxOrNativeName(file);
        var name = !string.IsNullOrEmpty(text) ? UploadNameValueToDisplayName(text) : UploadNameValueToDisplayName(fallbackName);
        file.FileName = UploadPathFromFileName(name, file);
        pProperty.TextValue = name;
        return true;
    }

    /// <summary>
    /// For models, a known extension is stripped and the native file's extension is appended if it
    /// is missing. For example, with native name Site.abc, a name that becomes Tower after
    /// stripping ends up as Tower.abc. When the native name has no extension, EndsWith("") is true,
    /// so nothing is appended.
    /// </summary>
    private static string UploadPathFromFileName(string name, PluginWeb_File file)
    {
        if (file.IsModel())
        {
            var extension = Path.GetExtension(file.NativeCadName);
            name = AppUtilities.StripKnownExtension(name);
            if (name != null && !name.EndsWith(extension))
            {
                name += extension;
            }

            return name;
        }

        // Non-model files always end with one fixed suffix, which is added only when it is not
        // already there.
        if (name != null && !name.EndsWith(ResourceStringLoader.LookupString(1372559575)))
        {
            name += ResourceStringLoader.LookupString(1372559575);
        }

        return name;
    }

    /// <summary>
    /// Resets the text to the box or native name and discards any earlier edit. FileName itself is
    /// not changed here.
    /// </summary>
    public override void OnPropertyApplied(PluginWeb_File file, PluginWeb_Property extendedFileProperty)
    {
        var pName = extendedFileProperty;
        if (pName != null)
        {
            var userInterface = UploadNameValueToDisplayName(GetBoxOrNativeName(file));

            pName.TextValue = userInterface;
        }
    }

    public override string GetFileValue(PluginWeb_File file)
    {
        var pProperty = FindProperty(file);
        if (pProperty != null)
        {
            return pProperty.TextValue;
        }

        // Unlike the folder mapping, a missing property is logged as an error and returns null
        // rather than an empty string.
        Logger.LogError(string.Concat(ResourceStringLoader.LookupString(1372577038), file.NativeFileGuid, ResourceStringLoader.LookupString(1372577021)), null);
        return null;
    }

    public override bool ValidateFiles(UploadControllerBase controller, List<PluginWeb_File> items)
    {
        return true;
    }

    private string UploadNameValueToDisplayName(string input)
    {
        // Sanitizes first and then strips a known extension. The result serves both as the shown
        // text and as the basis for UploadPathFromFileName.
        string humanizedDescription = AppUtilities.StripKnownExtension(AppUtilities.SanitizeFileName(input));
        return humanizedDescription;
    }
}
