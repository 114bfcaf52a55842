/*
 * Exposes the file mapping wizard to the web dialog as RPC commands. Initialize gathers the editor
 * context on the server side, and FetchFileMappingOptionsForFiles supplies per-file dropdown
 * options. CanCommit asks the service whether the mapped files can be committed, and Commit hands
 * the same list to the service.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [CollabFeature]
    internal class FileMappingServiceCommands : CommandModuleBase,
        ICommitter<List<PluginWeb_FileMappingData>, PluginWeb_FileMappingContext>
    {

        readonly IFileMappingService _instance;

        internal FileMappingServiceCommands(IFileMappingService instance)
        {
            _instance = instance;
        }

        public override string CommandsNamespace => "CalbedexWebUpload.RpcCommands";

        public PluginWeb_FileMappingContext Initialize()
        {
            return _instance.GatherEditorDataServerSide();
        }

        public string GetBuildingName()
        {
            return _instance.GetBuildingName();
        }
        
        /// <summary>
        /// Method is used on load of file mapping wizard to fetch current property values for each files
        /// </summary>
        public List<BoxPropertyDropdown> FetchFileMappingOptionsForFiles(List<string> localNativeFileIds, long? folderId)
        {
            // Options are built from the stored overrides for the given local file ids. A null
            // folderId is passed on as is.
            return _instance.GetFileMappingOptionsFromOverrides(localNativeFileIds, folderId);
        }

        /// <summary>
        /// The decision is left entirely to the service and is made on the same list that Commit
        /// receives.
        /// </summary>
        public bool CanCommit(List<PluginWeb_FileMappingData> commitFiles) {
            return _instance.CanCommitMapping(commitFiles);
        }
        public void Commit(List<PluginWeb_FileMappingData> commitFiles) {
            _instance.CommitMapping(commitFiles);
        }
    }
}
