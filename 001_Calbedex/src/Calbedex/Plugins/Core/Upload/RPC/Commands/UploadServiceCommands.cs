/*
 * Exposes upload commands to the web client through the RPC layer. Most methods log their own name
 * and then hand the call to the UploadCoordinator, or to its LocalConfig or UploadedData,
 * returning whatever comes back. A few do more than forward: GetFolders also stores its result in
 * the local config, SetUseOldUploadFlow negates its flag, and GetIsCommitFlow asks SessionManager
 * instead of the coordinator.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [RpcCommand]
    internal class UploadServiceCommands : AbstractServiceCommand, IFileExporter
    {
        /// <summary>
        /// Holds the same coordinator passed to the base constructor, typed as UploadCoordinator so
        /// these commands can reach its upload members.
        /// </summary>
        readonly UploadCoordinator _host;

        internal UploadServiceCommands(UploadCoordinator host) : base(host)
        {
            _host = host;
        }

        /// <summary>
        /// Returns the namespace.
        /// </summary>
        public override string CommandsNamespace { get => null; }

        /// <summary>
        /// Gets the current format of the IFC export in the Revit UI. In the client, is used to show the correct
        /// convert button text.
        /// </summary>
        public string ChangeIFCConfiguration()
        {
            // Reflection gives the running method's name, so the log line reads the same in every
            // command without naming the method by hand.
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name} - called");
            return _host.GetCurrentIFCConfigurationWith();
        }
        
        /// <summary>
        /// Telling the plugin to switch window
        /// </summary>
        public bool CustomWindow(string windowName, List<string> fileIdsSelected)
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}" +
                          $" - called with {nameof(windowName)}: {windowName}");
            
            // The coordinator's bool result goes back to the client unchanged.
            return _host.PluginWindowCallback(windowName, fileIdsSelected);
        }

        /// <summary>
        /// Returns the selected building server name in Revit Settings.
        /// </summary>
        public string GetSelectedBuildingName()
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");
            // The building name comes from the label stored in the local config, not from a server
            // call.
            return _host.LocalConfig.GetLabel();
        }

        /// <summary>
        /// Gets the upload component info for the component.
        /// </summary>
        public PluginWeb_UploadComponentInfo GetUploadComponentInfo()
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");
            return _host.GetComponentInfo();
        }

        /// <summary>
        /// Returns the preview data fot the file.
        /// </summary>
        /// <param name="guid">file guid</param>
        public PluginWeb_FilePreview GetPreviewData(string guid)
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");
            return _host.GetPreviewData(guid);
        }

        public bool GetIsCommitFlow()
        {
            // Unlike the other commands this one writes no log and reads the session instead of
            // the coordinator, answering whether the current project is an admin project.
            return SessionManager.IsAdminProject();
        }

        public List<KeyValueStringString> GetPreviewDisplayProperties(string guid)
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");
            return _host.GetPreviewDisplayProperties(guid);
        }

        public void UpdatePreviewSelections(
            string fileGuid,
            PluginWeb_PreviewSelection selection)
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");
            // Nothing is returned, so the client gets no confirmation of whether the selection was
            // stored.
            _host.UpdatePreviewSelection(fileGuid, selection);
        }

        /// <summary>
        /// Triggers the export and upload task.
        /// </summary>
        /// <param name="fileIdsToExport">the files to upload</param>
        public void ExportFiles(List<string> fileIdsToExport, PluginWeb_UploadExportSettings settings)
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");
            // Returns as soon as the coordinator call returns; any completion signal to the client
            // has to come from the coordinator.
            _host.ExportAndUploadFiles(fileIdsToExport, settings);
        }

        public List<string> GetDisciplinesList()
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");
            // The discipline list is read from the coordinator's UploadedData.
            return _host.UploadedData.GetDisciplinesList();
        }

        public string GetDisciplineValue(string viewId, string disciplineKey)
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");
            // The value is looked up by view id and discipline key in UploadedData.
            return _host.UploadedData.GetDisciplineValue(viewId, disciplineKey);
        }

        public void LogToPluginLog(string message,bool reportToServerAsError)
        {
            Logger.Log(message);
        }


        public List<PluginWeb_Folder> GetFolders()
        { 
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");

            List<PluginWeb_Folder> res = _host.GetFolders();
            
            // The fetched folders are saved into the local config before being returned, so the
            // config holds the list from the client's most recent request.
            _host.LocalConfig.SetFolders(res);

            return res;
        }

        public void SetUseOldUploadFlow(bool useOldUploadFlow)
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");

            // The client sends an old-flow flag but the coordinator takes a new-flow flag, so the
            // value is negated: true here turns the new flow off.
            _host.SetUseNewUploadFlow(!useOldUploadFlow);
        }

        public bool ChangePropertyValueForFiles(List<string> affectedFilesIds, LongKey propertyMasterId, object newValue)
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");

            // The fourth argument is always false from this command; the client has no way to set
            // it.
            return _host.ChangePropertyValueForFiles(affectedFilesIds, propertyMasterId, newValue, false);
        }

        public void CheckPropertyOnModel(PluginWeb_File modelFile)
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");
            _host.CheckPropertyOnModel(modelFile);
        }

        public int GetInitialNameFormatOption()
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");
            // Falls back to index 0 when LocalConfig or its Service is null, so the client always
            // gets an index.
            return _host.LocalConfig?.Service?.NameFormatIndex ?? 0;
        }

        public void UpdateNameFormat(int index)
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");
        }

        public void UpdateColumnVisibility(LongKey propertyId, bool shouldColumnBeVisible)
        {
            Logger.Log($"{nameof(UploadServiceCommands)}/{System.Reflection.MethodBase.GetCurrentMethod()?.Name}");
            // Visibility is set per property id.
            _host.UpdatePropertyVisibility(propertyId, shouldColumnBeVisible);
        }
    }
}
