/*
 * Adapts LocalFileUploadJob to the commit-handler shape for local file mapping by renaming its
 * calls. Initialize reads the current mappings through GetMappings, CanCommit asks
 * AllHaveSelectedEntry, and Commit stores the list with SaveMappings.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [Command]
    class LocalFileMappingServiceCommands : CommandModule, ICommitHandler<List<PluginWeb_LocalFileMappingData>, List<PluginWeb_LocalFileMappingData>>
    {
        public override string CommandsNamespace => StringResolver.ResolveString(-1736898345);
        readonly LocalFileUploadJob _instance;

        internal LocalFileMappingServiceCommands(LocalFileUploadJob instance)
        {
            _instance = instance;
        }

        public List<PluginWeb_LocalFileMappingData> Initialize()
        {
            return _instance.GetMappings();
        }

        /// <summary>
        /// Whether a commit is allowed depends entirely on the job's per-file selection check, with
        /// no extra condition added here.
        /// </summary>
        public bool CanCommit(List<PluginWeb_LocalFileMappingData> commitFiles)
        {
            return _instance.AllHaveSelectedEntry(commitFiles);
        }

        public void Commit(List<PluginWeb_LocalFileMappingData> commitFiles)
        {
            _instance.SaveMappings(commitFiles);
        }
    }
}
