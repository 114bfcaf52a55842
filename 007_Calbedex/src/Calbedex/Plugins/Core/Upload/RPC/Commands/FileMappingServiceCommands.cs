/*
 * Exposes file-mapping operations under the "FileMappingService" command namespace by forwarding
 * every call to one MappingCoordinator. The class keeps no state of its own beyond that
 * coordinator reference.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [CommandGroup]
    internal class FileMappingServiceCommands : CommandModule, ITransactionStep<List<PluginWeb_FileMappingData>, PluginWeb_FileMappingContext>
    {
        private readonly MappingCoordinator _instance;
        internal FileMappingServiceCommands(MappingCoordinator instance)
        {
            _instance = instance;
        }
        public override string CommandsNamespace => "FileMappingService";
        public PluginWeb_FileMappingContext Initialize()
        {
            return _instance.BuildMappingContext();
        }
        /// <summary>
        /// The value returned is the coordinator's project id, not a separately stored building
        /// name.
        /// </summary>
        public string GetBuildingName()
        {
            return _instance.GetProjectId();
        }
        /// <summary>
        /// The folder id may be null; the file ids and folder id are passed through unchanged to
        /// build the dropdown options.
        /// </summary>
        public List<BoxPropertyDropdown> FetchFileMappingOptionsForFiles(List<string> localNativeFileIds, long? folderId)
        {
            return _instance.GetBoxDropdowns(localNativeFileIds, folderId);
        }
        /// <summary>
        /// Whether a commit is allowed depends only on the coordinator finding any sheet number in
        /// the submitted files.
        /// </summary>
        public bool CanCommit(List<PluginWeb_FileMappingData> commitFiles)
        {
            return _instance.HasAnySheetNumber(commitFiles);
        }
        public void Commit(List<PluginWeb_FileMappingData> commitFiles)
        {
            _instance.ApplyMappings(commitFiles);
        }
    }
}
