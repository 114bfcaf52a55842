/*
 * Exposes a FileMappingService to the plugin command layer as a command group and commit handler
 * for file-mapping entries. Each method passes its arguments unchanged to the injected service and
 * returns the service's result, so all behaviour and state live in that service. CanCommit and
 * Commit hand the same list type to the service's check and commit methods.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [PluginComponent]
    internal class FileMappingServiceCommands : PluginCommandGroup, ICommitHandler<List<PluginWeb_FileMappingData>, PluginWeb_FileMappingContext>
    {
        /// <summary>
        /// The single service every command here delegates to, set once by the constructor.
        /// </summary>
        private readonly FileMappingService _instance;

        internal FileMappingServiceCommands(FileMappingService instance)
        {
            _instance = instance;
        }

        /// <summary>
        /// Resolved through a resource lookup by numeric key on each access, not from a literal.
        /// </summary>
        public override string CommandsNamespace => ResourceStrings.Get(-1597496135);

        public PluginWeb_FileMappingContext Initialize()
        {
            return _instance.GetFileMappingContext();
        }

        public string GetBuildingName()
        {
            return _instance.GetBuildingName();
        }

        /// <summary>
        /// folderId may be null; it reaches the service as given, together with the list of local
        /// file ids.
        /// </summary>
        public List<BoxPropertyDropdown> FetchFileMappingOptionsForFiles(List<string> localNativeFileIds, long? folderId)
        {
            return _instance.FetchFileMappingOptionsForFiles(localNativeFileIds, folderId);
        }

        public bool CanCommit(List<PluginWeb_FileMappingData> commitFiles)
        {
            return _instance.CanCommitFileMapping(commitFiles);
        }

        public void Commit(List<PluginWeb_FileMappingData> commitFiles)
        {
            _instance.CommitFileMapping(commitFiles);
        }
    }
}
