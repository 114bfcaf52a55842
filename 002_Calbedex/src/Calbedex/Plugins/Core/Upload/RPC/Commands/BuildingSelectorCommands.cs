/*
 * Exposes building selection as an RPC command module in which every public method forwards
 * straight to the injected BuildingService and adds no logic of its own. As a commit handler, it
 * unpacks PluginWeb_BuildingCommitData into its Building and BuildingModelFile before passing both
 * to CanCommit and Commit. Initialize returns a list of PluginWeb_Building, matching the handler's
 * second type argument.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [Command]
    class BuildingSelectorCommands : CommandModule, ICommitHandler<PluginWeb_BuildingCommitData,
        List<PluginWeb_Building>>
    {
        public override string CommandsNamespace => StringResolver.ResolveString(-1736898409);
        /// <summary>
        /// Set once by the constructor and used by every command, so any state the service keeps is
        /// shared across all calls on this module.
        /// </summary>
        readonly BuildingService _instance;

        internal BuildingSelectorCommands(BuildingService instance)
        {
            _instance = instance;
        }

        public List<PluginWeb_BuildingModel> GetBuildingModels(int buildingId)
        {
            return _instance.GetBuildingModels(buildingId);
        }

        public PluginWeb_BuildingModel AutoSelectBuilding(List<PluginWeb_BuildingModel> buildingModels)
        {
            return _instance.AutoSelectBuilding(buildingModels);
        }

        public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData)
        {
            _instance.Commit(pluginWebBuildingCommitData.Building, pluginWebBuildingCommitData.BuildingModelFile);
        }

        public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData)
        {
            return _instance.CanCommit(pluginWebBuildingCommitData.Building, pluginWebBuildingCommitData.BuildingModelFile);
        }

        public List<PluginWeb_Building> Initialize()
        {
            return _instance.Initialize();
        }
    }
}
