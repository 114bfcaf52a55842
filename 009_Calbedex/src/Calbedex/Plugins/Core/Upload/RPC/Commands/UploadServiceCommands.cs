/*
 * Handles the upload window's general RPC calls by delegating to the UploadPluginBase host, which
 * is also passed to the AbstractServiceCommand base. Most methods first write a debug log line
 * naming the invoked method, found by reflection, and then forward to the host, its UploadModel or
 * its FileStore. The calls cover file previews, exports, folder and discipline lists, property
 * edits, column visibility and side bar state. OnUploadWindowInitialized tells the host the window
 * is ready by calling OnUploadStarting.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
[RpcCommand]
internal class UploadServiceCommands : AbstractServiceCommand, IUploadCommands
{
    /// <summary>
    /// The host is kept with its concrete type so that calls reach UploadPluginBase members
    /// directly.
    /// </summary>
    private readonly UploadPluginBase _host;
    internal UploadServiceCommands(UploadPluginBase host) : base(host)
    {
        _host = host;
    }

    public override string CommandsNamespace => GlobalCmd.Prefix_ServiceCommands + nameof(UploadServiceCommands);

    public string ChangeIFCConfiguration()
    {
        // The null-conditional keeps the log call from throwing when GetCurrentMethod returns
        // null; in that case the method name logs as empty.
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name + " from CalbedexPaternoster repo", null);
        return _host.GetFilePathText();
    }
    public bool CustomWindow(string windowName, List<string> fileIdsSelected)
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name + $"with window name {windowName}", null);
        // Returns the host's result of trying to run the named window command on the selected file
        // ids.
        return _host.TryRunCommand(windowName, fileIdsSelected);
    }

    public string GetSelectedBuildingName()
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name, null);
        return _host.UploadModel().GetFolderName();
    }

    public PluginWeb_UploadComponentInfo GetUploadComponentInfo()
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name, null);
        return _host.GetUploadComponentInfo();
    }

    public PluginWeb_FilePreview GetPreviewData(string guid)
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name, null);
        return _host.GetFilePreview(guid);
    }
    public List<KeyValueStringString> GetPreviewDisplayProperties(string guid)
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name, null);
        // GetFileDetails yields key/value pairs, and each pair is copied into a
        // KeyValueStringString in the same order for the client.
        return _host.GetFileDetails(guid).Select(e => new KeyValueStringString(e.Key, e.Value)).ToList();
    }
    public void UpdatePreviewSelections(string fileGuid, PluginWeb_PreviewSelection selection)
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name, null);
        _host.UpdatePreviewSelection(fileGuid, selection);
    }

    public void ExportFiles(List<string> fileIdsToExport, PluginWeb_UploadExportSettings settings)
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name, null);
        _host.StartExport(fileIdsToExport, settings);
    }

    public bool ShouldShowUploadSideBar()
    {
        // The side bar is offered only when the host allows merging files.
        return _host.AllowsFileMerge();
    }

    public PluginWeb_UploadSideBar GetUploadSideBar()
    {
        return _host.CreateSideBar();
    }

    public List<string> GetDisciplinesList()
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name, null);
        return _host.FileStore().GetDisciplineNames();
    }
    
    public void LogToPluginLog(string message, bool reportToServerAsError)
    {
        // The client's message is logged at debug level behind a fixed prefix, so the message
        // "boom" is logged as "Client stack:boom".
        var logMessageFormat = $"Client stack:";
        var messageToShow = $"{message}";
        FileLogger.Debug(logMessageFormat + messageToShow, null);
        return;
    }
  
    public List<PluginWeb_Folder> GetFolders()
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name, null);
        // The folder tree is stored on the upload model before it is returned, so the model and
        // the client hold the same list instance.
        var folders = _host.GetFolderTree();
        _host.UploadModel().SetFolders(folders);
        return folders;
    }

    public bool ChangePropertyValueForFiles(List<string> affectedFilesIds, Identifier2 propertyMasterId, object newValue)
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name, null);
        return _host.ApplyFileChanges(affectedFilesIds, propertyMasterId, newValue, false);
    }

    public void CheckPropertyOnModel(PluginWeb_File modelFile)
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name, null);
        _host.OnFileUpdated(modelFile);
    }

    public int GetInitialNameFormatOption()
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name, null);
        // Falls back to 0 when there is no upload model or it has no disciplines, so the client
        // still gets an index.
        return _host.UploadModel()?.Disciplines?.GetMaxCount() ?? 0;
    }

    public List<Identifier2> GetNameFormatKeys()
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name, null);
        // Takes the keys from UploadPropertyMapper's read-only properties rather than from the
        // host, and keeps their order.
        return UploadPropertyMapper.GetReadonlyProperties().Select(e => e.Key).ToList();
    }

    public void UpdateVisibilityForColumns(List<Identifier2> propertyIds, bool shouldColumnBeVisible)
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name, null);
        _host.SetColumnsVisibility(propertyIds, shouldColumnBeVisible);
    }
    public void OnUploadWindowInitialized()
    {
        FileLogger.Debug("ServiceCommand invoked: " + MethodBase.GetCurrentMethod()?.Name, null);
        _host.OnUploadStarting();
    }
}
}
