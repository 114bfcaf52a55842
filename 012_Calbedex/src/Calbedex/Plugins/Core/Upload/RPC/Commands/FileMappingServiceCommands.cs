/*
 * Connects the web side's file-mapping screen to a FileMappingHost under the FileMappingService
 * namespace. Each method passes its arguments straight to the host and returns the host's result.
 * Initialize supplies the mapping context, and FetchFileMappingOptionsForFiles supplies dropdown
 * options per file. CanCommit and Commit then check and apply the whole list of mapped files.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [CommandSet]
    internal class FileMappingServiceCommands : CommandBase, ICommitter<List<PluginWeb_FileMappingData>, PluginWeb_FileMappingContext>
    {
        public override string CommandsNamespace => "FileMappingService";

        private readonly FileMappingHost _instance;

        internal FileMappingServiceCommands(FileMappingHost instance)
        {
            _instance = instance;
        }

        public PluginWeb_FileMappingContext Initialize()
        {
            return _instance.GetFileMappingContext();
        }

        public string GetBuildingName()
        {
            return _instance.GetBuildingName();
        }

        /// <summary>
        /// folderId is nullable and is passed through unchanged, so the host decides what having no
        /// folder means.
        /// </summary>
        public List<Core.Client.Build.Models.BoxCad.BoxPropertyDropdown> FetchFileMappingOptionsForFiles(List<string> localNativeFileIds, long? folderId)
        {
            return _instance.FetchFileMappingOptionsForFiles(localNativeFileIds, folderId);
        }

        public bool CanCommit(List<PluginWeb_FileMappingData> commitFiles)
        {
            return _instance.CanCommit(commitFiles);
        }

        public void Commit(List<PluginWeb_FileMappingData> commitFiles)
        {
            _instance.Commit(commitFiles);
        }
    }
}
