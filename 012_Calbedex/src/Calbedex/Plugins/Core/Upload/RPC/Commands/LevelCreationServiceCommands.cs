/*
 * Exposes level creation to the web side under the AnalysisService namespace, forwarding every
 * call to a LevelCreationHost. Initialize reads the model's current level state. CanCommit checks
 * a proposed list, Commit creates levels from it, and a separate call reverts to the last uploaded
 * state.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [CommandSet]
    internal class LevelCreationServiceCommands : CommandBase, ICommitter<List<PluginWeb_LevelCreation>, List<PluginWeb_LevelCreation>>
    {
        public override string CommandsNamespace => "AnalysisService";

        private readonly LevelCreationHost _instance;

        internal LevelCreationServiceCommands(LevelCreationHost instance)
        {
            _instance = instance;
        }

        public void Commit(List<PluginWeb_LevelCreation> obj)
        {
            _instance.CreateLevelsBasedOnModel(obj);
        }

        /// <summary>
        /// Returns the host's success flag for the revert.
        /// </summary>
        public bool RevertLevelCreationToLastUploadedState()
        {
            return _instance.RevertLevelCreationToLastUploadedState();
        }

        public bool CanCommit(List<PluginWeb_LevelCreation> obj)
        {
            return _instance.CanUseCurrentLevelCreation(obj);
        }

        public List<PluginWeb_LevelCreation> Initialize()
        {
            return _instance.GetLevelCreationStateInModel();
        }
    }
}
