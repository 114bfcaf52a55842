/*
 * Provides a folder-type property for models, IFC files, drawings and views that shows and changes
 * where each file is placed. FillValues copies each file's BoxData.Path into the text. It marks
 * the value editable only when folder selection is enabled and the file's folder id is -1.
 * TryValidateFile then reports that editability, and TrySetValue turns a chosen folder id into a
 * path and writes id, path and text together. IsSupported sends every file's folder id in one bulk
 * call and routes the returned errors, warnings and messages to per-file status.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

using System;
using System.Collections.Generic;
using System.Linq;

///<summary>
///A subclass of the property base class that contains property data for the folder path.
///</summary>
internal sealed class FolderPathProperty : PropertyProviderBase {
    public override string PropertyName => Localizer.Localize(StringTable.Get(-1738743827));

    public override EntityId DefinitionMasterId => (EntityId)(-996L);

    public override List<AssetType> RequiredAssetTypes =>
        [
            AssetType.Model,
            AssetType.IFC,
            AssetType.Drawing,
            AssetType.View
        ];

    public override int SortOrder => 350;

    public override int ColumnWidth => 3;

    public override bool IsVisible => true;

    public override PropertyKind PropertyType => PropertyKind.Folder;

    public override string DisplayName => Localizer.Localize(StringTable.Get(-1738743810));

    public override PluginWeb_Property CreateProperty() {
        PluginWeb_Property property = new() {
            PropertyName = PropertyName,
            PropertyDefinitionMasterID = DefinitionMasterId,
            PropertyType = PropertyType,
            TextValue = null,
            RequiredForAssetTypes = RequiredAssetTypes,
            DropdownValue = null,
        };

        return property;
    }

    public override void FillValues(UploadContext uploadContext, List<PluginWeb_File> pluginWebFiles) {
        foreach (PluginWeb_File pluginWebFile in pluginWebFiles) {
            PluginWeb_Property pluginWebProperty = GetProperty(pluginWebFile);

            if (pluginWebProperty == null) {
                continue;
            }

            //Set the property value to the path
            if (FeatureFlags.IsFolderSelectionEnabled()) {
                EntityId? folderId = pluginWebFile.BoxData.FolderId;

                // A file whose folder id is -1 keeps its current text and becomes editable; a null
                // id or any other id falls through to the read-only path copy below. The -1 check
                // is skipped entirely when the feature flag is off.
                if (folderId.HasValue && (long)folderId.Value == -1L) {
                    pluginWebProperty.IsEditable = true;

                    continue;
                }
            }

            pluginWebProperty.IsEditable = false;

            pluginWebProperty.TextValue = pluginWebFile.BoxData.Path;
        }
    }

    public override bool TryValidateFile(UploadContext uploadContext, PluginWeb_File pluginWebFile, out string modifyPropertyFailReason) {
        modifyPropertyFailReason = string.Empty;

        // With the flag off, the reason is appended and validation fails regardless of the
        // property's state.
        if (!FeatureFlags.IsFolderSelectionEnabled()) {
            modifyPropertyFailReason += StringTable.Get(-1738743881);

            return false;
        }

        PluginWeb_Property pluginWebProperty = GetProperty(pluginWebFile);

        // Returns true only for a present property that FillValues marked editable; a missing
        // property yields false.
        return pluginWebProperty?.IsEditable ?? false;
    }

    public override bool IsAvailableInFolder(List<PluginWeb_Folder> pluginWebFolders, PluginWeb_File pluginWebFile) {
        return true;
    }

    public override bool IsVisibleFor(UploadContext uploadContext) {
        return FeatureFlags.IsFolderSelectionEnabled();
    }

    protected override bool TrySetValue(UploadContext uploadContext, PluginWeb_File pluginWebFile, PluginWeb_Property pluginWebProperty, object currentPropertyValue, ref string modifyPropertyFailReason) {
        if (pluginWebProperty != null) {
            if (!pluginWebProperty.IsEditable) {
                modifyPropertyFailReason = StringTable.Get(-1738743949) + pluginWebFile.NativeCadName;

                return true;
            }

            // The raw value is converted to a string and must parse as an EntityId; on failure the
            // reason carries that string.
            if (!EntityId.TryParse(Convert.ToString(currentPropertyValue), out EntityId folderId)) {
                modifyPropertyFailReason = StringTable.Get(-1738744025) + Convert.ToString(currentPropertyValue);

                return false;
            }

            //Get string path
            string folderPath = FolderHierarchy.DeterminePath(folderId, uploadContext.GetProject().GetFolders());

            // An id that the project's folder tree cannot resolve gives a null or empty path, and
            // the change is rejected with the id formatted into the reason.
            if (string.IsNullOrEmpty(folderPath)) {
                modifyPropertyFailReason = string.Format(StringTable.Get(-1738744066), folderId);

                return false;
            }

            //Update RPC data
            pluginWebFile.BoxData.FolderId = folderId;
            // Folder id, path and displayed text are written only after both checks pass, so a
            // rejected value leaves all three unchanged.
            pluginWebFile.BoxData.Path = folderPath;
            pluginWebProperty.TextValue = folderPath;

            return true;
        }

        // Reached only when the file has no such property.
        modifyPropertyFailReason = StringTable.Get(-1738761059) + pluginWebFile.NativeCadName + StringTable.Get(-1738744153);

        return false;
    }

    public override string GetTextValue(PluginWeb_File file) {
        PluginWeb_Property pluginWebProperty = GetProperty(file);

        if (pluginWebProperty != null) {
            return pluginWebProperty.TextValue;
        }

        //Return nothing if there is no property
        return string.Empty;
    }

    public override bool IsSupported(UploadContext uploadContext, List<PluginWeb_File> pluginWebFiles) {
        // A null folder id is sent as -1. Select is lazy, so the loop below and the ToList call
        // each enumerate it and build their own UploadItem objects from the same files.
        IEnumerable<UploadItem> uploadItems = pluginWebFiles.Select(file => new UploadItem {
                                                                                 FileName = file.FileName,
                                                                                 FolderId = (long)(file.BoxData.FolderId ?? (EntityId)(-1L)),
                                                                                 FileGuid = file.NativeFileGuid,
                                                                             });

        foreach (UploadItem uploadItem in uploadItems) {
            // Each file's status and error are reset to empty before the request, so earlier
            // results for these files are cleared before the response is applied.
            uploadContext.SetFileStatus(uploadItem.FileName, string.Empty, StringTable.Get(-1738762839));
            uploadContext.SetFileError(uploadItem.FileName, string.Empty, StringTable.Get(-1738762839));
        }

        UploadResult apiResponse = uploadContext.SendBulkFolderModification(uploadItems.ToList());

        // A null response applies nothing, and the files keep their cleared status.
        if (apiResponse == null) {
            return false;
        }

        if (apiResponse.GetErrors() != null && apiResponse.GetErrors().Any()) {
            foreach (KeyValueStringString keyValueStringString in apiResponse.GetErrors()) {
                uploadContext.SetFileError(keyValueStringString.Key, keyValueStringString.Value, StringTable.Get(-1738762839));
            }
        }

        if (apiResponse.GetWarnings() != null && apiResponse.GetWarnings().Any()) {
            foreach (KeyValueStringString keyValueStringString in apiResponse.GetWarnings()) {
                // Warnings go through SetFileError, the same channel as errors, while messages go
                // through SetFileStatus.
                uploadContext.SetFileError(keyValueStringString.Key, keyValueStringString.Value, StringTable.Get(-1738762839));
            }
        }

        if (apiResponse.GetMessages() != null && apiResponse.GetMessages().Any()) {
            foreach (KeyValueStringString keyValueStringString in apiResponse.GetMessages()) {
                uploadContext.SetFileStatus(keyValueStringString.Key, keyValueStringString.Value, StringTable.Get(-1738762839));
            }
        }

        // Any non-null response counts as supported, even one that carried errors.
        return true;
    }
}
