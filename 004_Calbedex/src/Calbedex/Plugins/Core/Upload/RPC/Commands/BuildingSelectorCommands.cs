/*
 * Exposes building selection to the web dialog as RPC commands. Initialize supplies the buildings,
 * CanCommit checks the committed building against the user's selection, and Commit stores it. Only
 * the Building member of the commit data is used.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [CollabFeature]
    internal class BuildingSelectorCommands : CommandModuleBase,
        ICommitter<PluginWeb_BuildingCommitData, List<PluginWeb_Building>> {
        readonly IBuildingSelector _instance;

        internal BuildingSelectorCommands(IBuildingSelector instance) {
            _instance = instance;
        }

        public override string CommandsNamespace => "CalbedexWebUpload.RpcCommands";

        /// <summary>
        /// The commit data is dereferenced without a null check, so the caller must always send a
        /// non-null object.
        /// </summary>
        public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData) {
            _instance.SetSelectedBuilding(pluginWebBuildingCommitData.Building);
        }

        public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData) {
            return _instance.IsBuildingEqualToUserSelection(pluginWebBuildingCommitData.Building);
        }

        public List<PluginWeb_Building> Initialize() {
            return _instance.EnsureOverrideParameters_Building();
        }
    }

}
