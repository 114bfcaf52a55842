/*
 * Follows the same command pattern as the plain building selector but is backed by
 * FMBuildingService, and Initialize returns PluginWeb_FMBuilding items. Most methods forward
 * unchanged. GetBuildingInBim is the exception: it fills in the linked BIM building on the FM
 * building passed in, and looks up that building's base id from MasterId only when the id is 0.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [Command]
    class BuildingSelectorFMCommands : CommandModule, ICommitHandler<PluginWeb_BuildingCommitData,
        List<PluginWeb_FMBuilding>>
    {
        public override string CommandsNamespace => StringResolver.ResolveString(-1736898314);

        readonly FMBuildingService _instance;
        
        internal BuildingSelectorFMCommands(FMBuildingService instance)
        {
            _instance = instance;
        }

        public List<PluginWeb_FMBuilding> Initialize()
        {
            return _instance.Initialize();
        }

        public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingModelData)
        {
            return _instance.CanCommit(pluginWebBuildingModelData.Building, pluginWebBuildingModelData.BuildingModelFile);
        }

        public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingModelData)
        {
            _instance.Commit(pluginWebBuildingModelData.Building, pluginWebBuildingModelData.BuildingModelFile);
        }

        /// <summary>
        /// Mutates and returns the same object. A BimBuildingBaseId of 0 triggers a lookup by
        /// MasterId. If the id is null, either from the start or after the lookup, BIMBuilding is
        /// left untouched and the object comes back as is. Example: the id is 0, the lookup yields
        /// 42, and BIMBuilding is set from GetBuilding(42).
        /// </summary>
        public PluginWeb_FMBuilding GetBuildingInBim(PluginWeb_FMBuilding fmBuilding)
        {
            if (fmBuilding.BimBuildingBaseId == 0)
            {
                fmBuilding.BimBuildingBaseId = _instance.GetBimBuildingBaseId(fmBuilding.MasterId);
            }

            if (!fmBuilding.BimBuildingBaseId.HasValue)
            {
                return fmBuilding;
            }

            fmBuilding.BIMBuilding = _instance.GetBuilding(fmBuilding.BimBuildingBaseId.Value);
            return fmBuilding;
        }

        public List<PluginWeb_BuildingModel> GetBuildingModels(int buildingId)
        {
            return _instance.GetBuildingModels(buildingId);
        }

        public PluginWeb_BuildingModel AutoSelectBuilding(List<PluginWeb_BuildingModel> buildingModels)
        {
            return _instance.AutoSelectBuilding(buildingModels);
        }
    }
}
