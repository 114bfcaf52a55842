/*
 * Exposes building selection to RPC callers by forwarding each call to an injected
 * IBuildingService. Initialize supplies the building list, and GetBuildingModels and
 * AutoSelectBuilding help pick a model. CanCommit and Commit then validate and apply the choice.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;

    using Calbedex.Plugins.Core.Upload.RPC.Models;

    /// <summary>
    /// The first type argument of ICommitHandler is the data passed to CanCommit and Commit; the
    /// second is what Initialize returns.
    /// </summary>
    [RpcCommand]
    internal class BuildingSelectorCommands : ServiceCommandsBase, ICommitHandler<PluginWeb_BuildingCommitData, List<PluginWeb_Building>>
    {
        private readonly IBuildingService _instance;

        internal BuildingSelectorCommands(IBuildingService instance)
        {
            this._instance = instance;
        }

        public override string CommandsNamespace => StringResolver.Resolve(539571332);

        public List<PluginWeb_BuildingModel> GetBuildingModels(int buildingId)
        {
            return this._instance.GetBuildingModels(buildingId);
        }

        public PluginWeb_BuildingModel AutoSelectBuilding(List<PluginWeb_BuildingModel> buildingModels)
        {
            return this._instance.AutoSelectBuilding(buildingModels);
        }

        /// <summary>
        /// Unpacks the commit data into its Building and BuildingModelFile and passes both to the
        /// service. CanCommit unpacks the same two fields, so it checks exactly what Commit
        /// applies.
        /// </summary>
        public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData)
        {
            this._instance.Commit(pluginWebBuildingCommitData.Building, pluginWebBuildingCommitData.BuildingModelFile);
        }

        public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData)
        {
            return this._instance.CanCommit(pluginWebBuildingCommitData.Building, pluginWebBuildingCommitData.BuildingModelFile);
        }

        public List<PluginWeb_Building> Initialize()
        {
            return this._instance.Initialize();
        }
    }
}
