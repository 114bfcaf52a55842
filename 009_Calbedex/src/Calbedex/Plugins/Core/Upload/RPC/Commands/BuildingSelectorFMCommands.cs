namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;

    using Calbedex.Plugins.Core.Upload.RPC.Models;

    /// <summary>
    /// Represent the building commands.
    /// </summary>
    [RpcCommand]
    internal class BuildingSelectorFMCommands : PluginCommands, ICommitter<PluginWeb_BuildingCommitData, List<PluginWeb_FMBuilding>>
    {
        private readonly FmBuildingCommand _instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildingSelectorFMCommands"/> class.
        /// </summary>
        /// <param name="instance">Service Window instance.</param>
        internal BuildingSelectorFMCommands(FmBuildingCommand instance)
        {
            _instance = instance;
        }

        /// <inheritdoc />
        public override string CommandsNamespace => "Calbedex.Plugins.Core.Upload.RPC.Commands";

        /// <summary>
        /// Perform initialization for the service.
        /// </summary>
        /// <returns>The service initial Data.</returns>
        public List<PluginWeb_FMBuilding> Initialize()
        {
            return _instance.GetBuildings();
        }

        /// <summary>
        /// Queries whether the user can proceed with commit.
        /// </summary>
        /// <param name="pluginWebBuildingModelData">The query data.</param>
        /// <returns><c>True</c> if there are valid changes, otherwise <c>false</c>.</returns>
        public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingModelData)
        {
            return _instance.IsValidBuilding(pluginWebBuildingModelData.Building);
        }

        /// <summary>
        /// Attempt to commit changes for <paramref name="pluginWebBuildingModelData"/> request.
        /// </summary>
        /// <param name="pluginWebBuildingModelData">The request data.</param>
        public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingModelData)
        {
            _instance.SaveBuilding(pluginWebBuildingModelData.Building);
        }

        /// <summary>
        /// Get the building in the BIM if there is one.
        /// </summary>
        /// <param name="fmBuilding">The Facility Management building object.</param>
        /// <returns>The building in BIM if available.</returns>
        public PluginWeb_FMBuilding GetBuildingInBim(PluginWeb_FMBuilding fmBuilding)
        {
            // A null id or zero is treated as unlinked, so a lookup by master id is tried.
            if (fmBuilding.BimBuildingBaseId == null || (long)fmBuilding.BimBuildingBaseId == 0)
            {
                // The lookup may still give null, which the next check handles.
                fmBuilding.BimBuildingBaseId = (Identifier2?)_instance.GetBimBuildingBaseId(fmBuilding.MasterId);
            }

            if (fmBuilding.BimBuildingBaseId == null)
            {
                // Returned unchanged apart from the id when no linked building exists.
                return fmBuilding;
            }

            // The id is known non-null here; the fetched building is stored on the object and the
            // same object is returned.
            var building = _instance.GetBuilding((long)fmBuilding.BimBuildingBaseId);
            fmBuilding.BimBuilding = building!;
            return fmBuilding;
        }
    }
}
