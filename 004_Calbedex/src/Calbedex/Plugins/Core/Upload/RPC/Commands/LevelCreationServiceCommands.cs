/*
 * Exposes level creation to the web dialog as RPC commands. Initialize supplies the levels,
 * CanCommit checks them against the IFC, and Commit creates the levels on upload. A separate
 * command reverts the levels to the last uploaded state.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands {
    [CollabFeature]
    internal class LevelCreationServiceCommands : CommandModuleBase,
        ICommitter<List<PluginWeb_LevelCreation>,
            List<PluginWeb_LevelCreation>> {
        readonly ILevelCreationService _instance;

        internal LevelCreationServiceCommands(ILevelCreationService instance) {
            _instance = instance;
        }
        public override string CommandsNamespace => "CalbedexWebUpload.RpcCommands";

        public void Commit(List<PluginWeb_LevelCreation> obj) {
            _instance.CreateLevelsOnUpload(obj);
        }
        /// <summary>
        /// Not part of the commit flow; it returns the service's result to the web side.
        /// </summary>
        public bool RevertLevelCreationToLastUploadedState() {
            return _instance.RevertLevelsToLastUploadedState();
        }
        /// <summary>
        /// A commit is allowed only while the service reports the list as matching the IFC.
        /// </summary>
        public bool CanCommit(List<PluginWeb_LevelCreation> obj) {
            return _instance.IsLevelCreationEqualToIFC(obj);
        }
        public List<PluginWeb_LevelCreation> Initialize() {
            return _instance.EnsureOverrideParameters_LevelCreation();
        }
    }
}
