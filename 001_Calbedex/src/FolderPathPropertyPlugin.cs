/*
 * Supplies an upload property that holds each file's folder path. Its metadata is fixed:
 * definition id -996, four document kinds, priority 350 and category 3. ApplyToFiles locks each
 * file's existing property and copies the file's BoxData.Path into it. The one exception is a
 * restricted session where the file's folder id is -1, in which case the property is left
 * editable. ValidateValue turns an entered folder id into a path through FolderPathResolver and
 * writes the id and path back to the file and the property. ValidateFiles sends each file's name,
 * folder id and GUID to coordinator.ValidateFileNames and records the returned errors and warnings
 * per file under validationSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed partial class FolderPathPropertyPlugin : FileUploadHandler
{
    public FolderPathPropertyPlugin()
    {
        // validationSource is the key passed both when ValidateFiles resets each file's messages
        // and when it records new ones.
        validationSource = StringResolver.Resolve(539573802);
    }

    public override string PropertyName()
    {
        return Localizer.Translate(StringResolver.Resolve(539573767));
    }

    public override EntityId PropertyDefinition()
    {
        return (EntityId)(-996L);
    }

    public override List<DocumentKind> AllowedAssetTypes()
    {
        return new List<DocumentKind>
        {
            DocumentKind.Model,
            DocumentKind.IFC,
            DocumentKind.Drawing,
            DocumentKind.View
        };
    }

    public override int Priority()
    {
        return 350;
    }

    public override int Category()
    {
        return 3;
    }

    public override bool IsMultiValued()
    {
        return true;
    }

    public override PropertyTypeEnum PropertyType()
    {
        return PropertyTypeEnum.Color;
    }

    public override string GetHelpText()
    {
        return Localizer.Translate(StringResolver.Resolve(539573882));
    }

    public override PluginWeb_Property CreateProperty()
    {
        // The new property starts with no text or dropdown value, and its RequiredForAssetTypes is
        // converted from the four kinds in AllowedAssetTypes.
        PluginWeb_Property pluginWeb_Property = new PluginWeb_Property();
        pluginWeb_Property.PropertyName = this.PropertyName();
        pluginWeb_Property.PropertyDefinitionMasterID = this.PropertyDefinition();
        pluginWeb_Property.PropertyType = this.PropertyType();
        pluginWeb_Property.TextValue = null;
        pluginWeb_Property.RequiredForAssetTypes = AssetTypeExtensions.ToAssetTypes(this.AllowedAssetTypes());
        pluginWeb_Property.DropdownValue = null;
        return pluginWeb_Property;
    }

    public override void ApplyToFiles(UploadCoordinator coordinator, List<PluginWeb_File> files)
    {
        PluginWeb_Property pluginWeb_Property = null;
        foreach (PluginWeb_File item in files)
        {
            PluginWeb_File pluginWeb_File = item;
            // Files for which FindPropertyFor finds no property are left untouched.
            PluginWeb_Property pluginWeb_Property2 = (pluginWeb_Property = FindPropertyFor(pluginWeb_File));
            if (pluginWeb_Property == null)
            {
                continue;
            }

            if (SessionManager.IsRestricted())
            {
                EntityId? folderId = pluginWeb_File.BoxData.FolderId;
                // The nullable EntityId is converted to a nullable long, so a missing folder id
                // stays null and cannot match -1. For example, FolderId null gives num null,
                // HasValue is false, and the file falls through to the locked branch.
                long? num = ((!folderId.HasValue) ? ((long?)null) : new long?((long)folderId.GetValueOrDefault()));
                // The property stays editable with its text unchanged only in a restricted session
                // with a folder id of exactly -1. Every other case locks the property and
                // overwrites TextValue with BoxData.Path.
                if (num.GetValueOrDefault() == -1L && num.HasValue)
                {
                    pluginWeb_Property2.IsEditable = true;
                    continue;
                }
            }

            pluginWeb_Property2.IsEditable = false;
            pluginWeb_Property2.TextValue = pluginWeb_File.BoxData.Path;
        }
    }

    public override bool IsEditableFor(UploadCoordinator coordinator, PluginWeb_File file, out string reason)
    {
        // Only the unrestricted-session case fills reason; when the file has no property, false is
        // returned with reason still empty.
        reason = string.Empty;
        if (!SessionManager.IsRestricted())
        {
            reason = reason + StringResolver.Resolve(539573681);
            return false;
        }

        PluginWeb_Property pluginWeb_Property = FindPropertyFor(file);
        if (pluginWeb_Property == null)
        {
            return false;
        }

        return pluginWeb_Property.IsEditable;
    }

    public override bool IsRequiredIn(List<PluginWeb_Folder> folders, PluginWeb_File file)
    {
        return true;
    }

    public override bool IsEditableIn(UploadCoordinator coordinator)
    {
        return SessionManager.IsRestricted();
    }

    protected override bool ValidateValue(UploadCoordinator coordinator, PluginWeb_File file, PluginWeb_Property property, object value, ref string message)
    {
        if (property == null)
        {
            message = StringResolver.Resolve(539621254) + file.NativeCadName + StringResolver.Resolve(539573569);
            return false;
        }

        PluginWeb_Property pluginWeb_Property = property;
        // A locked property passes (returns true) with a message naming the file, and neither the
        // file nor the property is changed.
        if (!property.IsEditable)
        {
            message = StringResolver.Resolve(539573741) + file.NativeCadName;
            return true;
        }

        EntityId result;
        // The value is parsed from its string form; for example, "abc" fails and the message
        // carries that raw text.
        bool flag = EntityId.TryParse(Convert.ToString(value), out result);
        if (!flag)
        {
            message = StringResolver.Resolve(539573697) + Convert.ToString(value);
            return false;
        }

        // The path is built from the coordinator's folder store. A null or empty result is treated
        // as an unknown folder and fails with a message formatted with the parsed id.
        string text = FolderPathResolver.BuildPathById(new EntityId?(result), coordinator.GetFolderStore().GetFolders());
        if (string.IsNullOrEmpty(text))
        {
            message = string.Format(StringResolver.Resolve(539573626), result);
            return false;
        }

        // Only after every check passes are the folder id, path and property text updated
        // together. ApplyToFiles and GetDisplayValue later read these values.
        file.BoxData.FolderId = (EntityId?)result;
        file.BoxData.Path = text;
        pluginWeb_Property.TextValue = text;
        return true;
    }

    public override string GetDisplayValue(PluginWeb_File file)
    {
        PluginWeb_Property pluginWeb_Property = FindPropertyFor(file);
        if (pluginWeb_Property != null)
        {
            return pluginWeb_Property.TextValue;
        }

        return string.Empty;
    }

    public override bool ValidateFiles(UploadCoordinator coordinator, List<PluginWeb_File> files)
    {
        // Select is lazy, so these objects are rebuilt each time enumerable is walked: once by the
        // reset loop and once by ToList. A missing folder id is sent as -1, the same value
        // ApplyToFiles checks for.
        IEnumerable<ValidateFileNameData> enumerable = files.Select(delegate(PluginWeb_File x)
        {
            EntityId? folderId = x.BoxData.FolderId;
            long folderIdForNativeFile;
            if (!folderId.HasValue)
            {
                folderIdForNativeFile = -1L;
            }
            else
            {
                EntityId? num = folderId;
                long valueOrDefault = (long)num.GetValueOrDefault();
                folderIdForNativeFile = valueOrDefault;
            }

            return new ValidateFileNameData
            {
                FileName = x.FileName,
                FolderID = folderIdForNativeFile,
                GUID = x.NativeFileGuid
            };
        });
        // Every file's warning and error under this source are reset to empty strings before the
        // check, so only this call's results are set afterwards.
        foreach (ValidateFileNameData item in enumerable)
        {
            coordinator.SetFileWarning(item.GUID, string.Empty, validationSource);
            coordinator.SetFileError(item.GUID, string.Empty, validationSource);
        }

        ValidationResult validationResult = coordinator.ValidateFileNames(enumerable.ToList());
        // A null result returns false with the messages left empty. Any non-null result returns
        // true even if errors were recorded, so true means the check ran, not that the files
        // passed.
        if (validationResult == null)
        {
            return false;
        }

        // Name errors are set first and server errors after them, both through SetFileError under
        // the same source.
        if (validationResult.fileGUIDToError != null && CollectionHelpers.HasItems(validationResult.fileGUIDToError))
        {
            foreach (KeyValueStringString item2 in validationResult.fileGUIDToError)
            {
                coordinator.SetFileError(item2.Key, item2.Value, validationSource);
            }
        }

        if (validationResult.fileGUIDServerError != null && CollectionHelpers.HasItems(validationResult.fileGUIDServerError))
        {
            foreach (KeyValueStringString item3 in validationResult.fileGUIDServerError)
            {
                coordinator.SetFileError(item3.Key, item3.Value, validationSource);
            }
        }

        if (validationResult.fileGUIDToWarnings != null && CollectionHelpers.HasItems(validationResult.fileGUIDToWarnings))
        {
            foreach (KeyValueStringString item4 in validationResult.fileGUIDToWarnings)
            {
                coordinator.SetFileWarning(item4.Key, item4.Value, validationSource);
            }
        }

        return true;
    }
}
