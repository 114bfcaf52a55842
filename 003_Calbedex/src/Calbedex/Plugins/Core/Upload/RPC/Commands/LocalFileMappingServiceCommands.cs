/*
 * Exposes the local file mapping service through the committable pattern, using one data type
 * throughout. Initialize returns the current commit data, and the caller sends an edited list of
 * the same type to CanCommit and then to Commit. Each call is forwarded unchanged to
 * ILocalFileMappingService.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    /// <summary>
    /// RPC commands for the LocalFileMappingService service
    /// Provides an interface for processing incoming RPC commands for the LocalFileMappingService .
    /// </summary>
    [ExposedCommands]
    internal class LocalFileMappingServiceCommands : CommandBase, ICommittable<List<PluginWeb_LocalFileMappingData>, List<PluginWeb_LocalFileMappingData>>
    {
        #region Internal Methods

        /// <summary>
        /// Service that all three commands delegate to; it is fixed at construction.
        /// </summary>
        private readonly ILocalFileMappingService _instance;

        internal LocalFileMappingServiceCommands(ILocalFileMappingService instance)
        {
            _instance = instance;
        }

        #endregion

        #region RPC Commands

        public override string CommandsNamespace { get; } = nameof(DisciplineMappingServiceCommands);

        public List<PluginWeb_LocalFileMappingData> Initialize()
        {
            return _instance.GetCommitData();
        }

        /// <summary>
        /// Only forwards the check; whether the list may be committed is decided entirely by the
        /// service.
        /// </summary>
        public bool CanCommit(List<PluginWeb_LocalFileMappingData> commitFiles)
        {
            return _instance.CanCommit(commitFiles);
        }

        public void Commit(List<PluginWeb_LocalFileMappingData> commitFiles)
        {
            _instance.Commit(commitFiles);
        }
        #endregion
    }
}
