/*
 * Serves the FM variant of building selection over RPC by forwarding to an injected
 * IFmBuildingService. Besides the initialize, validate and commit calls, it links an FM building
 * to its BIM building. GetBuildingInBim resolves a missing BIM id from the master id, then loads
 * that BIM building and attaches it.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;

    using Calbedex.Plugins.Core.Upload.RPC.Models;

    [RpcCommand]
    internal class BuildingSelectorFMCommands : ServiceCommandsBase, ICommitHandler<PluginWeb_BuildingCommitData, List<PluginWeb_FMBuilding>>
    {
        private readonly IFmBuildingService _instance;

        internal BuildingSelectorFMCommands(IFmBuildingService instance)
        {
            this._instance = instance;
        }

        public override string CommandsNamespace => StringResolver.Resolve(539571429);

        public List<PluginWeb_FMBuilding> Initialize()
        {
            return this._instance.Initialize();
        }

        public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingModelData)
        {
            return this._instance.CanCommit(pluginWebBuildingModelData.Building, pluginWebBuildingModelData.BuildingModelFile);
        }

        public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingModelData)
        {
            this._instance.Commit(pluginWebBuildingModelData.Building, pluginWebBuildingModelData.BuildingModelFile);
        }

        /// <summary>
        /// Fills in and returns the same fmBuilding instance rather than a copy. A BIM id of 0
        /// triggers a lookup by MasterId, and the result replaces the id even when it is null. For
        /// example, id 0 with master 17 resolving to 42 loads BIM building 42 into BIMBuilding.
        /// </summary>
        public PluginWeb_FMBuilding GetBuildingInBim(PluginWeb_FMBuilding fmBuilding)
        {
            if (fmBuilding.BimBuildingBaseId == 0)
            {
                fmBuilding.BimBuildingBaseId = this._instance.GetBimBuildingBaseIdByMasterBuildingId(fmBuilding.MasterId);
            }

            // A null id ends here with BIMBuilding left as it was, whether it was passed in or
            // returned by the lookup. A null id passed in also skips the lookup, since null never
            // equals 0.
            if (!fmBuilding.BimBuildingBaseId.HasValue)
            {
                return fmBuilding;
            }

            var building = this._instance.GetBuildingInBIM(fmBuilding.BimBuildingBaseId.Value);

            fmBuilding.BIMBuilding = building;
            return fmBuilding;
        }

        public List<PluginWeb_BuildingModel> GetBuildingModels(int buildingId)
        {
            return this._instance.GetBuildingModels(buildingId);
        }

        public PluginWeb_BuildingModel AutoSelectBuilding(List<PluginWeb_BuildingModel> buildingModels)
        {
            return this._instance.AutoSelectBuilding(buildingModels);
        }
    }
}
