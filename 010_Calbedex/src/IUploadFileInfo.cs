/*
 * Read-only details of an upload file, namely native CAD name, title, file name and native file
 * GUID, plus a property lookup by EntityId.
 */
using BuildingModelId = EntityId;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IUploadFileInfo
{
    string NativeCadName
    {
        get;
    }
    string Title
    {
        get;
    }
    string FileName
    {
        get;
    }
    string NativeFileGuid
    {
        get;
    }
    PluginWeb_Property GetPropertyIfExists(BuildingModelId id);
}
