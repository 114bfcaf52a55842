/*
 * Exposes upload operations to callers under the "Calbedex/Uploader" command namespace, on top of
 * AbstractServiceCommand. Most methods write one log line with their own name, found through
 * reflection, and then hand the call to the AppContext given to the constructor, returning its
 * result unchanged. The host holds the state these commands share, such as the current document
 * and the upload session. GetFolders is the one command that also writes into that session.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [Command]
    internal class UploadServiceCommands : AbstractServiceCommand, IExportService
    {
        /// <summary>
        /// The same context is passed to the base constructor, and the forwarding calls below go
        /// through this field.
        /// </summary>
        private readonly AppContext _host;

        internal UploadServiceCommands(AppContext host) : base(host)
        {
            _host = host;
        }

        /// <summary>
        /// Put in front of each command's log entry, giving lines such as
        /// "Calbedex/Uploader/RPC_Command = GetFolders".
        /// </summary>
        public override string CommandsNamespace => "Calbedex/Uploader";

        public string ChangeIFCConfiguration()
        {
            // GetCurrentMethod may return null, and the ?. then leaves the name empty instead of
            // throwing. The resolved string is added after the name.
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}{StringResolver.ResolveString(-1736869976)}");
            return _host.GetIfcConfigurationData();
        }
        
        public bool CustomWindow(string windowName, List<string> fileIdsSelected)
        {
            // Unlike the other log lines, this one also records the requested window name.
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}, memberName= {windowName}");
            return _host.OpenCustomWindow(windowName, fileIdsSelected);
        }

        public string GetSelectedBuildingName()
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");
            // The value returned is the upload session's folder path.
            return _host.GetUploadSession().GetFolderPath();
        }

        public PluginWeb_UploadComponentInfo GetUploadComponentInfo()
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");
            return _host.OpenIFCConfigurationForUpload();
        }

        public PluginWeb_FilePreview GetPreviewData(string guid)
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");
            return _host.GetFilePreviewModel(guid);
        }
        
        /// <summary>
        /// This command writes no log line, and it reads the lock state from PluginSession rather
        /// than from the host.
        /// </summary>
        public bool GetIsCommitFlow()
        {
            return PluginSession.IsSelectionLocked();
        }

        public List<Calbedex.Plugins.Core.RPC.KeyValueStringString> GetPreviewDisplayProperties(string guid)
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");
            return _host.GetPreviewDisplayProperties(guid);
        }

        public void UpdatePreviewSelections(string fileGuid, PluginWeb_PreviewSelection selection)
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");
            _host.UpdateMetadataSelections(fileGuid, selection);
        }
        
        public void ExportFiles(List<string> fileIdsToExport, PluginWeb_UploadExportSettings settings)
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");
            _host.ExportFilesWithSettings(fileIdsToExport, settings);
            
        }
        
        public List<string> GetDisciplinesList()
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");
            return _host.GetCurrentDocument().GetDisciplines();
        }

        public string GetDisciplineValue(string viewId, string disciplineKey)
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");
            return _host.GetCurrentDocument().GetDisciplineValue(viewId, disciplineKey);
        }
        
        public void LogToPluginLog(string message, bool reportToServerAsError)
        {
            // The caller's message is written after a resolved prefix, without the namespace line
            // that the other commands use.
            Logger.Log(StringResolver.ResolveString(-1736870007) + message);
        }

        public List<PluginWeb_Folder> GetFolders()
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");

            // The list fetched from the host is stored on the upload session before it is
            // returned, so the caller and the session hold the same list instance.
            var folders = _host.GetFolders();
            _host.GetUploadSession().SetFolders(folders);
            return folders;
        }

        public void SetUseOldUploadFlow(bool useOldUploadFlow)
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");
            _host.SetUseOldUploadFlow(useOldUploadFlow);
        }

        public bool ChangePropertyValueForFiles(List<string> affectedFilesIds, EntityId propertyMasterId, object newValue)
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");
            // Every call from this command passes a fixed false as the fourth argument.
            return _host.ChangePropertyValueForFiles(affectedFilesIds, propertyMasterId, newValue, false);
        }

        public void CheckPropertyOnModel(PluginWeb_File modelFile)
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");
            _host.CheckSharedProperty(modelFile);
        }
        
        public int GetInitialNameFormatOption()
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");
            // If there is no session or no service, the result falls back to 0, so the first name
            // format option is reported.
            return _host.GetUploadSession()?.Service?.NameFormatIndex ?? 0;
        }

        public void UpdateNameFormat(int index)
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");
        }

        public void UpdateColumnVisibility(EntityId propertyId, bool shouldColumnBeVisible)
        {
            Logger.Log($"{CommandsNamespace}/RPC_Command = {MethodBase.GetCurrentMethod()?.Name}");
            _host.UpdateColumnVisibility(propertyId, shouldColumnBeVisible);
        }
    }
}
