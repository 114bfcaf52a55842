/*
 * Exposes building selection for the FM building list as RPC commands. It follows the same
 * Initialize, CanCommit and Commit flow as the plain building selector. GetBuildingInBim also
 * fills in the BIM building linked to an FM building.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [CollabFeature]
    internal class BuildingSelectorFMCommands : CommandModuleBase,
        ICommitter<PluginWeb_BuildingCommitData, List<PluginWeb_FMBuilding>> {
        readonly IBuildingSelectorFM _instance;

        internal BuildingSelectorFMCommands(IBuildingSelectorFM instance) {
            _instance = instance;
        }
        public override string CommandsNamespace => "CalbedexWebUpload.RpcCommands";

        public List<PluginWeb_FMBuilding> Initialize() {
            return _instance.EnsureOverrideParameters_Building();
        }
        public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingModelData) {
            return _instance.IsBuildingEqualToUserSelection(pluginWebBuildingModelData.Building);
        }
        public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingModelData) {
            _instance.SetSelectedBuilding(pluginWebBuildingModelData.Building);
        }
        public PluginWeb_FMBuilding GetBuildingInBim(PluginWeb_FMBuilding fmBuilding) {
            // A BaseId of 0 is treated like a missing one, and the id is looked up through the
            // building's MasterId.
            if (fmBuilding.BimBuildingBaseId is null or 0) {
                fmBuilding.BimBuildingBaseId = (EntityId?)_instance.GetBimBuildingBaseIdFromFmMasterId(fmBuilding.MasterId);
            }

            // If the lookup also finds nothing, the building is returned without a BimBuilding.
            if (fmBuilding.BimBuildingBaseId is null) {
                return fmBuilding;
            }

            // The same object that came in is changed in place and returned, with
            // BimBuildingBaseId and BimBuilding filled in.
            var bimBuilding = _instance.GetBimBuildingFromBimBuildingBaseId((long)fmBuilding.BimBuildingBaseId);
            fmBuilding.BimBuilding = bimBuilding;
            return fmBuilding;
        }
    }
}
