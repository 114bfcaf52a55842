/*
 * Carries the settings for one upload: the file name, a list of id-string properties, a PDF file
 * path, and optional EntityId references for master, area file, folder, status code, upload log
 * and selected package. Each property only forwards to its field, so none of them is required or
 * validated here, and an id that is never set stays null.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

internal class BoxUploadMetaData
{
    private string filename;
    private EntityId? masterId;
    private EntityId? areaFileId;
    private EntityId? folderId;
    /// <summary>
    /// Null until assigned; the getter hands back the same list, so changes made through it are
    /// seen by every holder of this object.
    /// </summary>
    private List<KeyValueRpc_IdString> properties;
    private EntityId? statusCodeId;
    private string dbePdfFilePath;
    private EntityId? uploadLogId;
    private EntityId? selectedPackageId;
    public string Filename {
        get {
            return filename;
        }
        set => filename = value;
    }
    public EntityId? MasterID
    {
        get {
            return masterId;
        }
        set => masterId = value;
    }
    public EntityId? AreaFileID
    {
        get {
            return areaFileId;
        }
        set => areaFileId = value;
    }
    public EntityId? FolderID
    {
        get {
            return folderId;
        }
        set => folderId = value;
    }
    public List<KeyValueRpc_IdString> Properties
    {
        get {
            return properties;
        }
        set => properties = value;
    }
    public EntityId? StatusCodeID
    {
        get {
            return statusCodeId;
        }
        set => statusCodeId = value;
    }
    public string DbePdfFilePath
    {
        get {
            return dbePdfFilePath;
        }
        set => dbePdfFilePath = value;
    }
    public EntityId? UploadLogID
    {
        get {
            return uploadLogId;
        }
        set => uploadLogId = value;
    }
    public EntityId? SelectedPackageID
    {
        get {
            return selectedPackageId;
        }
        set => selectedPackageId = value;
    }
}
