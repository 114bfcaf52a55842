/*
 * Exposes building selection to the frontend as a commit handler that forwards each call to an
 * IBuildingService. Initialize returns the service's buildings, and CanCommit and Commit pass only
 * the Building from the commit data to the service's own check and commit.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;
    using Models;

    [Frontend]
    internal class BuildingSelectorCommands : CommandModule, ICommitHandler<
        PluginWeb_BuildingCommitData,
        List<PluginWeb_Building>>
    {
        private readonly IBuildingService _instance;

        internal BuildingSelectorCommands(IBuildingService instance)
        {
            _instance = instance;
        }

        /// <inheritdoc/>
        public override string CommandsNamespace => "buildingSelectorCommands";

        /// <inheritdoc/>
        public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData)
        {
            this._instance.LetBuildingBeCommitted(pluginWebBuildingCommitData.Building);
        }

        /// <inheritdoc/>
        public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData)
        {
            // The service alone decides; this class adds no checks of its own.
            return this._instance.CanCommit(pluginWebBuildingCommitData.Building);
        }

        /// <inheritdoc/>
        public List<PluginWeb_Building> Initialize()
        {
            return this._instance.GetBuildings();
        }
    }
}
