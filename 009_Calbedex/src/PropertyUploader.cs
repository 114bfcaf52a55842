/*
 * Serves a property-mapping dialog for an upload plugin, reading and writing all of its state
 * through the parent plugin's upload model, file store and item state. GetRenderOptions describes
 * the dialog window. The Get methods supply the id and name option lists, the stored mappings and
 * the per-file values that the dialog shows. ApplyMappings re-derives the Disciplines mappings
 * from their bindings and writes values into the properties that changed. SaveChanges validates
 * the edited values, converts date and list entries, replaces the stored mappings, passes each
 * file value to the parent, and resets the properties whose mapping was removed. Both update paths
 * end with parent.RefreshFiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;
using FluentValidation.Results;

/// <summary>
/// Keeps no data of its own apart from the parent and a mapper. Only ApplyMappings checks parent
/// for null, so every other method depends on the constructor getting a non-null parent.
/// </summary>
internal sealed class PropertyUploader : IUserSessionProvider {
    /// <summary>
    /// Every public method except GetEmptyOptions reads from or writes through this parent.
    /// </summary>
    private readonly UploadPluginBase parent;
    /// <summary>
    /// Created once per uploader, and used for converting mappings between dictionaries and
    /// key-value lists, comparing them, and validating changes.
    /// </summary>
    private readonly UploadPropertyMapper utilsPropertyMapping;

    public PropertyUploader(UploadPluginBase parent) {
        this.parent = parent;
        utilsPropertyMapping = new UploadPropertyMapper();
    }

    /// <summary>
    /// Gives the window a fixed size of 1000 by 500 at left 1200, top 600. It is owned by the
    /// parent's window handle, and it has one command layer bound to this uploader.
    /// </summary>
    public RenderOptions GetRenderOptions() {
        RenderOptions renderOptions = new RenderOptions();
        renderOptions.SetName(StringTable.Get(1874070851));
        renderOptions.SetWidth(1000);
        renderOptions.SetLeft(1200);
        renderOptions.SetHeight(500);
        renderOptions.SetTop(600);
        renderOptions.SetHandle(parent.GetWindowHandle());
        string text = $"{parent.GetSessionId()}{StringTable.Get(1874121952)}";
        List<PluginCommands> commands = new List<PluginCommands>();
        commands.Add(new PropertyMappingServiceCommands(this));
        // new Uri throws UriFormatException if the joined session-based text is not a valid
        // absolute URI, so a bad session id fails here rather than in the dialog.
        renderOptions.SetDescription(new Uri(string.Join(StringTable.Get(1874119644), new string[2]
        {
            text,
            StringTable.Get(1874070893)
        })).ToString());
        renderOptions.SetLayers(commands);
        // The same list instance was already handed to SetLayers, and it is then passed by ref so
        // the parent can add its own commands.
        parent.AddCommands(ref commands);
        return renderOptions;
    }

    public List<PluginWeb_File> GetFiles() => parent.UploadModel().Files;

    /// <summary>
    /// Starts from the model's custom properties. With HasMetaModels set, it returns only those.
    /// Otherwise it adds the file-name entry when area links are supported, and in every case it
    /// adds the -987 entry. ApplyMappings fills these two ids from box names and change
    /// descriptions.
    /// </summary>
    public List<KeyValueRpc_IdString> GetIdOptions() {
        List<BoxProperty> parameterList = parent.UploadModel().GetCustomProperties();
        List<KeyValueRpc_IdString> types = utilsPropertyMapping.ToKeyValueListFromItems(parameterList);
        if (parent.HasOption(HostOptions.HasMetaModels))
            return types;
        if (parent.GetItemState().SupportsAreaLinks()) {
            types.Add(new KeyValueRpc_IdString(Identifier2.Calbedex_FileName, MessageCatalog.MessageTemplate018.Render()));
        }
        types.Add(new KeyValueRpc_IdString((Identifier2)(-987L), MessageCatalog.MessageTemplate017.Render()));
        return types;
    }

    /// <summary>
    /// With HasMetaModels set, the list starts empty instead of with the read-only properties. The
    /// project text fields are then added unless the item has free access.
    /// </summary>
    public List<KeyValueRpc_IdString> GetNameOptions() {
        List<KeyValueRpc_IdString> idStrings = new List<KeyValueRpc_IdString>();
        if (!parent.HasOption(HostOptions.HasMetaModels))
            idStrings = UploadPropertyMapper.GetReadonlyProperties();
        // A free-access (catalog) item is not offered the project fields from the file store.
        if (parent.GetItemState().HasFreeAccess())
            return idStrings;
        // Project property fields get consecutive decreasing ids starting from GetMinimumPropertyIndex.
        // For example, a start of -1000 with three fields gives -1000, -999 is not used, and the
        // ids are -1000, -1001, -1002.
        int num = DropdownBuilder.GetMinimumPropertyIndex();
        // Ids are assigned by position, so a stored mapping to one of these ids only keeps its
        // meaning while GetTextPropertyNames returns the names in the same order.
        foreach (string projectPropertyField in parent.FileStore().GetTextPropertyNames()) {
            idStrings.Add(new KeyValueRpc_IdString((Identifier2)(long)num, projectPropertyField));
            --num;
        }
        return idStrings;
    }

    /// <summary>
    /// Returns false when there is no parent or when the re-bound mappings are not equivalent.
    /// Otherwise it updates every changed property, marks them editable, refreshes the files and
    /// returns true.
    /// </summary>
    public bool ApplyMappings() {
        if (parent == null)
            return false;
        Dictionary<string, string> propertyMapping1 = parent.UploadModel().Disciplines.CloneValues();
        // Changes Disciplines in place. Nothing restores the earlier values, so this change stays
        // even when the method returns false below.
        parent.UploadModel().Disciplines.ReplaceValuesWithBindings();
        Dictionary<string, string> propertyMapping2 = parent.UploadModel().Disciplines.CloneValues();
        // Continues only when AreEquivalent reports the mapping read before and after ReplaceValuesWithBindings
        // as equivalent; otherwise it logs and returns false without touching any file or editable
        // flag.
        if (!utilsPropertyMapping.AreEquivalent(propertyMapping1, propertyMapping2)) {
            FileLogger.Debug(StringTable.Get(1874070791), null);
            return false;
        }
        List<Identifier2> mappingKeywordIndexes = utilsPropertyMapping.FindChanges(propertyMapping1, propertyMapping2);
        foreach (Identifier2 key in mappingKeywordIndexes) {
            // A changed id with no matching custom property is logged and skipped, but it is still
            // marked editable at the end.
            BoxProperty property = parent.UploadModel().FindCustomProperty(x => (long)x.GetId() == (long)key);
            if (property == null) {
                FileLogger.Debug(string.Format(StringTable.Get(1874070770), key), null);
                continue;
            }
            // Positive ids go through the property's own UpdateFiles over all files. Other ids
            // that are not positive, apart from the two special ones, such as the project field
            // ids from GetNameOptions, get no file update here.
            if ((long)key > 0L) {
                property.UpdateFiles(parent, parent.UploadModel().Files);
            }
            else if ((long)key == Identifier2.Calbedex_FileName || (long)key == -987L) {
                foreach (PluginWeb_File projectWebFile in parent.UploadModel().Files) {
                    string value = string.Empty;
                    string metaData = string.Empty;
                    bool flag = false;
                    if ((long)key == Identifier2.Calbedex_FileName) {
                        PluginWeb_BoxData boxData = projectWebFile.BoxData;
                        // Files without box data are skipped silently, with no TrySetValue call
                        // and no log entry.
                        if (boxData == null)
                            continue;
                        value = boxData.BoxName;
                        flag = property.TrySetValue(parent, projectWebFile, boxData.BoxName, ref metaData);
                    }
                    else if ((long)key == -987L) {
                        // Null when no summary has a location equal to the file's NativeFileGuid;
                        // that null is still passed to TrySetValue.
                        value = parent.UploadModel().GetChanges().FirstOrDefault(x => x.GetLocation() == projectWebFile.NativeFileGuid)?.GetDescription();
                        flag = property.TrySetValue(parent, projectWebFile, value, ref metaData);
                    }
                    // TrySetValue fills metaData through ref, and that text is added to the log so
                    // the failed file can be traced. The loop then goes on with the next file.
                    if (!flag) {
                        FileLogger.Debug(StringTable.Get(1874070706) + property.GetPropertyName() + StringTable.Get(1874070609) + projectWebFile.NativeCadName + StringTable.Get(1874070593) + value + StringTable.Get(1874070634) + metaData, null);
                    }
                }
            }
        }
        // Marks every changed id editable, including ids whose property was missing or whose
        // values failed to set.
        parent.SetPropertiesEditable(mappingKeywordIndexes, true);
        parent.RefreshFiles();
        FileLogger.Debug(StringTable.Get(1874070553), null);
        return true;
    }

    /// <summary>
    /// Reflects whatever Disciplines holds now, so after ApplyMappings it shows the
    /// binding-replaced values.
    /// </summary>
    public List<KeyValueRpc_IdString> GetStoredMappings() {
        Dictionary<string, string> propertyMapping = parent.UploadModel().Disciplines.CloneValues();
        return utilsPropertyMapping.ToKeyValueList(propertyMapping);
    }

    public List<KeyValueRpc_IdString> GetEmptyOptions() {
        return new List<KeyValueRpc_IdString>();
    }

    public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, Identifier2 propertyId) {
        return DropdownBuilder.BuildKeyValues(fileGuids, propertyName, propertyId, parent);
    }

    /// <summary>
    /// Order matters: validation and the conversion check both return false before any mapping or
    /// file value is stored. Only after both pass are the mappings replaced, the file values
    /// written, and the removed mappings reset.
    /// </summary>
    public bool SaveChanges(
        List<PluginWeb_PropertyChanges> propertyChanges,
        List<KeyValueRpc_IdString> parameterTypes,
        int language) {
        List<ValidationResult> results;
        // On failure the results are logged with the primary dialog option and nothing in the
        // model is changed.
        if (!utilsPropertyMapping.TryValidate(propertyChanges, out results)) {
            ValidationMessages.LogResults(results, DialogOptions.Primary);
            FileLogger.Error(StringTable.Get(1874070561), null);
            return false;
        }
        // The date and list conversion check runs only when the project is not a facility-management
        // one; that path saves the values unconverted.
        if (!StoreProvider.IsFacilityProject()) {
            // Besides returning the unconvertible ids, this rewrites date and list values inside
            // propertyChanges, and SetFileMetaData later writes those converted objects.
            List<Identifier2> metadataAspect = GetModelMetadataAspect(ref propertyChanges, parent.UploadModel().GetFolderTree().GetItems()).ToList();
            if (metadataAspect.Count != 0) {
                // Only ids that match a custom property contribute a name to the warning text.
                IEnumerable<string> array = parent.UploadModel().GetCustomProperties().Where(x => metadataAspect.Contains(x.GetId())).Select(x => x.GetPropertyName());
                string text = string.Join(StringTable.Get(1874120541), array);
                MessageBoxCommandData okButton = new MessageBoxCommandData {
                    ButtonType = MessageBoxButtonType.Ok,
                    Text = MessageCatalog.MessageTemplate001.Render(),
                    Callback = () => { }
                };
                // The OK button and the close callback do nothing, so the method returns false
                // once ShowMessage returns, whatever the user does.
                MessageBoxService.ShowMessage(
                    MessageCatalog.MessageTemplate097.Render(),
                    text,
                    MessageBoxIconType2.Warning,
                    () => { },
                    new MessageBoxCommandData[] { okButton });
                return false;
            }
        }
        // Stores the incoming mappings and returns the ids that were mapped before but are absent
        // now.
        List<Identifier2> parameterTypes1 = ConvertKeyValueRpcIdStringToKeyValueString(ref parameterTypes);
        // The same true value goes to AddFile, SetPropertiesEditable and ResetPropertyValues.
        bool forceOverwrite = true;
        AppUtilities.TimedInvoke(() => SetFileMetaData(ref propertyChanges, forceOverwrite), StringTable.Get(1874070515));
        // Only properties whose mapping was removed are made editable and have their values reset.
        if (parameterTypes1.Count > 0) {
            parent.SetPropertiesEditable(parameterTypes1, forceOverwrite);
            parent.ResetPropertyValues(parameterTypes1, forceOverwrite);
        }
        parent.RefreshFiles();
        return true;
    }

    /// <summary>
    /// Changes whose id has no definition are left untouched. A Date value is parsed. A List value
    /// is replaced by the Key of the dropdown pair whose Value equals it, so "Red" becomes that
    /// pair's Key, and an unmatched value becomes null. Any defined change whose value is null
    /// afterwards has its id collected.
    /// </summary>
    private HashSet<Identifier2> GetModelMetadataAspect(ref List<PluginWeb_PropertyChanges> propertyChanges, List<PropertyDefinition> definitions) {
        HashSet<Identifier2> metadataAspect = new HashSet<Identifier2>();
        Dictionary<string, PropertyDefinition> dictionary = new Dictionary<string, PropertyDefinition>();
        foreach (PluginWeb_PropertyChanges propertyChangesItem in propertyChanges) {
            foreach (KeyValueRpc_IdObject keyValueRpcIdObject in propertyChangesItem.Changes.Where(x => !string.IsNullOrWhiteSpace(x.ToString()))) {
                string parameterIndex = keyValueRpcIdObject.Key.ToString();
                // as string yields null when the value is not a string, so such a list value finds
                // no match unless a pair's Value is null.
                string value = keyValueRpcIdObject.Value as string;
                PropertyDefinition definition;
                if (!dictionary.TryGetValue(parameterIndex, out definition)) {
                    definition = definitions.FirstOrDefault(x => x.GetId().ToString() == parameterIndex);
                    // A missing definition is cached as null too, so each id string is searched in
                    // definitions at most once per call.
                    dictionary[parameterIndex] = definition;
                }
                if (definition != null) {
                    PropertyDataType dataType = definition.ReadValueKind();
                    if (dataType == PropertyDataType.Date) {
                        keyValueRpcIdObject.Value = BoxFolderProperty.ParseDate(keyValueRpcIdObject.Value);
                    }
                    else if (dataType == PropertyDataType.List) {
                        keyValueRpcIdObject.Value = definition.ReadDropdownPairs().FirstOrDefault(x => x.Value == value)?.Key;
                    }
                    if (keyValueRpcIdObject.Value == null)
                        metadataAspect.Add(keyValueRpcIdObject.Key);
                }
            }
        }
        return metadataAspect;
    }

    /// <summary>
    /// The clone is the only record of the previous mappings. It has to be taken before LoadValues
    /// replaces them, or FindRemovals would compare the incoming set with itself.
    /// </summary>
    private List<Identifier2> ConvertKeyValueRpcIdStringToKeyValueString(ref List<KeyValueRpc_IdString> parameterTypes) {
        Dictionary<string, string> propertyMapping = parent.UploadModel().Disciplines.CloneValues();
        Dictionary<string, string> incomingMappingsApplicableForModel = utilsPropertyMapping.ToDictionary(parameterTypes);
        List<Identifier2> propertyMapping1 = utilsPropertyMapping.FindRemovals(propertyMapping, incomingMappingsApplicableForModel);
        parent.UploadModel().Disciplines.LoadValues(incomingMappingsApplicableForModel);
        FileLogger.Debug(StringTable.Get(1874070423) + string.Join<Identifier2>(StringTable.Get(1874131710), propertyMapping1), null);
        return propertyMapping1;
    }

    /// <summary>
    /// Writes each flattened file value through parent.AddFile. A failure is logged only when its
    /// file guid differs from the last logged one, so failures for files A, A, B, A produce three
    /// log lines: A, B, A.
    /// </summary>
    private void SetFileMetaData(ref List<PluginWeb_PropertyChanges> propertyChanges, bool forceOverwrite) {
        if (propertyChanges == null || propertyChanges.Count <= 0)
            return;
        List<PropertyValueForFile> upatedProperties = utilsPropertyMapping.ToFilePropertyValues(propertyChanges);
        string fileGuid = string.Empty;
        foreach (PropertyValueForFile nativeProperty in upatedProperties) {
            if (parent.AddFile(nativeProperty.FileGuid, nativeProperty.KeyValueRPC_IDObject.Key, nativeProperty.KeyValueRPC_IDObject.Value, forceOverwrite))
                continue;
            if (fileGuid != nativeProperty.FileGuid) {
                fileGuid = nativeProperty.FileGuid;
                FileLogger.Debug(StringTable.Get(1874070445) + nativeProperty.FileGuid + StringTable.Get(1874070375), null);
            }
        }
    }
}
