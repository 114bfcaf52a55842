/*
 * Forwards level mapping RPC calls to ILevelMappingService. Initialize returns the level data for
 * each file, CanCommit checks an edited list, Commit saves that list and triggers a re-upload, and
 * a separate command reverts to the last uploaded state.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    /// <summary>
    /// RPC commands for the Level Mapping service
    /// Provides an interface for processing incoming RPC commands for the level mapping service.
    /// </summary>
    [ExposedCommands]
    internal class LevelMappingServiceCommands: CommandBase, ICommittable<List<PluginWeb_LevelData>, List<PluginWeb_LevelData>>
    {
        #region Internal Methods

        private readonly ILevelMappingService _instance;

        internal LevelMappingServiceCommands(ILevelMappingService instance)
        {
            _instance = instance;
        }

        #endregion
        
        #region RPC Commands

        public override string CommandsNamespace { get; } = nameof(DisciplineMappingServiceCommands);

        /// <summary>
        /// Calls the service method that saves the mapping and also performs a re-upload, so a
        /// commit does more than store the list.
        /// </summary>
        public void Commit(List<PluginWeb_LevelData> obj)
        {
            _instance.SaveMappingAndPerformReUpload(obj);
        }

        /// <summary>
        /// Restores the mapping from the last upload; the bool is the service's result, returned
        /// unchanged.
        /// </summary>
        public bool RevertLevelMappingToLastUploadedState()
        {
            return _instance.RevertLevelMappingToLastUploadedState();
        }

        public bool CanCommit(List<PluginWeb_LevelData> obj)
        {
            return _instance.CanCommitLevelMapping(obj);
        }

        public List<PluginWeb_LevelData> Initialize()
        {
            return _instance.GetFileLevelMappingData();
        }
        #endregion
    }
}
