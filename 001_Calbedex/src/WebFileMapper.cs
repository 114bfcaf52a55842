/*
 * Maps a local CAD file and its upload results onto the `PluginWeb_File` record used by the web
 * plugin. `GetFile` builds a base record from the local file, and the other methods fill in or
 * overwrite its fields from box data, an upload model or a manifest. The record object is shared
 * and changed in place by each call.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class WebFileMapper : FileRepository<CadFile, FileUploadModel>
{
    public override PluginWeb_File GetFile(CadFile cadFile)
    {
        PluginWeb_File fileWeb = new PluginWeb_File
        {
            Title = string.Empty
        };
        // The name is the sanitized local path with its extension swapped, while `NativeCadName`
        // keeps the raw path.
        fileWeb.FileName = getUniqueFilename(cadFile.LocalFilePath);
        fileWeb.NativeCadName = cadFile.LocalFilePath;
        fileWeb.FileAssetType = DocumentKind.IFC;
        // The file's unique id is stored in short-guid form.
        fileWeb.NativeFileGuid = GuidShortCodec.ToShortGuid(cadFile.GetUniqueFileId());

        return fileWeb;
    }

    public override void FillCadProperties(PluginWeb_File file, CAD_BoxFile boxFile)
    {
        var boxProperties = boxFile?.Properties;
        // Properties are never left null: a missing box, missing properties or a null mapping
        // result all give an empty list.
        file.Properties = (boxProperties != null ? PluginPropertyMapper.ToPluginProperties(boxProperties) : null) ?? new List<PluginWeb_Property>();
        // A null box keeps the file name and gets default box data.
        file.FileName = !string.IsNullOrEmpty(boxFile?.ExistingBoxName) ? boxFile.ExistingBoxName : file.FileName;
        file.BoxData = boxFile != null ? PluginWeb_BoxData.From(boxFile) : new PluginWeb_BoxData();
    }

    /// <summary>
    /// The upload creation time is converted to local time before it is formatted.
    /// </summary>
    public override void SetFile(PluginWeb_File file, FileUploadModel uploadModel)
    {
        file.BuildingModelExternalId = uploadModel.GetPath();
        file.BuildingModelId = uploadModel.GetLevel();
        PluginWeb_File fileWeb = file;
        DateTime localtime = uploadModel.GetCreatedAt().ToLocalTime();
        fileWeb.LastUpload = localtime.ToString(StringResolver.Resolve(539558100));
        // In admin projects the shown title is left as it was, but `ExistingBimTitle` is always
        // updated.
        if (!SessionManager.IsAdminProject())
        {
            file.Title = uploadModel.Title;
        }
        file.ExistingBimTitle = uploadModel.Title;
    }

    internal void MapIfcConfiguration(PluginWeb_File bapifile, UploadManifest manifest)
    {
        // An empty model name is stored as null rather than as an empty string.
        if (!string.IsNullOrEmpty(manifest.GetModelName()))
        {
            bapifile.IFCConfiguration = manifest.GetModelName();
        }
        else
        {
            bapifile.IFCConfiguration = null;
        }
    }

    private string getUniqueFilename(string localFilePath)
    {
        localFilePath = AppUtilities.SanitizeFileName(localFilePath);
        return PathUtils.ChangeFileExtension(localFilePath, StringResolver.Resolve(539557930));
    }
}
