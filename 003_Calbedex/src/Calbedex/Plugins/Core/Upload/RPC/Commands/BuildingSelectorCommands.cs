using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    /// <summary>
    /// RPC commands for the Building Selector Service
    /// Provides an interface for processing incoming RPC commands for the building selector service.
    /// </summary>
    [ExposedCommands]
    internal class BuildingSelectorCommands : CommandBase, ICommittable<PluginWeb_BuildingCommitData, List<PluginWeb_Building>>
    {
        #region Internal Methods

        /// <summary>
        /// Every call in this class is forwarded unchanged to this service. The class keeps no
        /// state of its own.
        /// </summary>
        private readonly IBuildingService _instance;

        internal BuildingSelectorCommands(IBuildingService instance)
        {
            _instance = instance;
        }

        #endregion
        
        #region RPC Commands

        /// <summary>
        /// The web interface routes its calls to this class by this name. Renaming the class
        /// changes the name the interface must use.
        /// </summary>
        public override string CommandsNamespace { get; } = nameof(BuildingSelectorCommands);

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


        /// <summary>
        /// Passes the building and the model file separately. A null commit data object throws
        /// before the service is called.
        /// </summary>
        public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData)
        {
            _instance.CommitBuildingModelSelection(pluginWebBuildingCommitData.Building, pluginWebBuildingCommitData.BuildingModelFile);
        }
        
        /// <summary>
        /// Uses the same two fields as Commit, so the web interface can check a selection before
        /// committing it.
        /// </summary>
        public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData)
        {
            return _instance.CanCommitBuildingModelSelectionNext(pluginWebBuildingCommitData.Building, pluginWebBuildingCommitData.BuildingModelFile);
        }

        /// <summary>
        /// Supplies the first list the web interface shows, before any building is chosen.
        /// </summary>
        public List<PluginWeb_Building> Initialize()
        {
            return _instance.GetBuildingsAvailableForSelection();
        }
        #endregion
    }
}
