namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;

    using Calbedex.Plugins.Core.Upload.RPC.Models;

    /// <summary>
    /// Represent the building commands.
    /// </summary>
    [RpcCommand]
    internal class BuildingSelectorCommands : PluginCommands, ICommitter<PluginWeb_BuildingCommitData, List<PluginWeb_Building>>
    {
        private readonly BuildingSelectorHost _instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildingSelectorCommands"/> class.
        /// </summary>
        /// <param name="instance">Service Window instance.</param>
        internal BuildingSelectorCommands(BuildingSelectorHost instance)
        {
            _instance = instance;
        }

        /// <inheritdoc />
        public override string CommandsNamespace => "Calbedex.Plugins.Core.Upload.RPC.Commands";

        /// <summary>
        /// Attempt to commit changes for the <paramref name="pluginWebBuildingCommitData"/> request.
        /// </summary>
        /// <param name="pluginWebBuildingCommitData">The request data.</param>
        public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData)
        {
            // Only the building is used from the commit data; a null commit object throws here.
            _instance.SaveBuilding(pluginWebBuildingCommitData.Building);
        }

        /// <summary>
        /// Queries whether the user can proceed with commit.
        /// </summary>
        /// <param name="pluginWebBuildingCommitData">The query data.</param>
        /// <returns><c>True</c> if there are valid changes, otherwise <c>false</c>.</returns>
        public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData)
        {
            // Validation uses the same building field that Commit saves, so the page's query and
            // commit stay consistent.
            return _instance.IsValidBuilding(pluginWebBuildingCommitData.Building);
        }

        /// <summary>
        /// Perform initialization for the service.
        /// </summary>
        /// <returns>The service initial Data.</returns>
        public List<PluginWeb_Building> Initialize()
        {
            // The building list is rebuilt from the host on each initialization.
            return _instance.GetBuildings();
        }
    }
}
