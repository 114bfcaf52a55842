using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    /// <summary>
    /// RPC commands for the building selector FM service
    /// In this services the building is a FM building, where the user selects the corresponding BIM building
    /// Provides an interface for processing incoming RPC commands for the FM building selector service.
    /// </summary>
    [ExposedCommands]
    internal class BuildingSelectorFMCommands : CommandBase, ICommittable<PluginWeb_BuildingCommitData, List<PluginWeb_FMBuilding>>
    {
        #region Internal Methods

        private readonly IFmBuildingService _instance;

        internal BuildingSelectorFMCommands(IFmBuildingService instance)
        {
            _instance = instance;
        }

        #endregion
        
        #region RPC Commands

        public override string CommandsNamespace { get; } = nameof(BuildingSelectorFMCommands);

        /// <summary>
        /// Load the default list of buildings to display
        /// </summary>
        public List<PluginWeb_FMBuilding> Initialize()
        {
            return _instance.GetFMBuildingsAvailableForSelection();
        }
        
        /// <summary>
        /// Checks the same building and model file that Commit uses. A null argument throws before
        /// the service is called.
        /// </summary>
        public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingModelData)
        {
            return _instance.CanCommitBuildingModelSelectionNext(pluginWebBuildingModelData.Building, pluginWebBuildingModelData.BuildingModelFile);
        }

        public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingModelData)
        {
            _instance.CommitBuildingModelSelection(pluginWebBuildingModelData.Building, pluginWebBuildingModelData.BuildingModelFile);
        }

        /// <summary>
        /// Fills in the BIM building for the given FM building. The same object is changed and
        /// returned, not a copy.
        /// </summary>
        public PluginWeb_FMBuilding GetBuildingInBim(PluginWeb_FMBuilding fmBuilding)
        {
            // A BIMBuildingBaseId of 0 has to be fetched again from the master id
            if (fmBuilding.BimBuildingBaseId == 0)
            {
                fmBuilding.BimBuildingBaseId = _instance.FetchBimBuildingBaseIdByMasterId(fmBuilding.MasterId);
            }

            // The lookup above can also return null. In that case the object goes back with its
            // BIM id still null and BIMBuilding not set.
            if (fmBuilding.BimBuildingBaseId == null)
            {
                return fmBuilding;
            }
            // Value is safe to read here because the null case returned above.
            PluginWeb_Building bimBuilding = _instance.GetBIMBuildingFromId(fmBuilding.BimBuildingBaseId.Value);
            fmBuilding.BIMBuilding = bimBuilding;
            return fmBuilding;
        }
        
        /// <summary>
        /// Load the building models that are available for the given building
        /// </summary>
        public List<PluginWeb_BuildingModel> GetBuildingModels(int buildingId)
        {
            return _instance.GetBuildingModelsAvailableForSelection(buildingId);
        }
        
        /// <summary>
        /// Pick the building model to display in the list
        /// </summary>
        public PluginWeb_BuildingModel AutoSelectBuilding(List<PluginWeb_BuildingModel> buildingModels)
        {
            return _instance.AutoSelectBuildingModelToDisplayInList(buildingModels);
        }

        #endregion
    }
}
