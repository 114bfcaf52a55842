/*
 * Gives the frontend FM building selection through an IFMBuildingService. Listing, checking and
 * committing forward the commit data's Building, and a separate lookup links an FM building to its
 * BIM building. GetBuildingInBim first fills in a missing BIM base id from the saved link for the
 * FM building's master id. It then loads the BIM building whenever an id is known.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;
    using Models;

    [Frontend]
    internal class BuildingSelectorFMCommands : CommandModule, ICommitHandler<
        PluginWeb_BuildingCommitData,
        List<PluginWeb_FMBuilding>>
    {
        private readonly IFMBuildingService _instance;

        internal BuildingSelectorFMCommands(IFMBuildingService instance)
        {
            this._instance = instance;
        }

        /// <inheritdoc/>
        public override string CommandsNamespace => "buildingSelectorFMCommands";

        /// <inheritdoc/>
        public List<PluginWeb_FMBuilding> Initialize()
        {
            return this._instance.GetBuildings();
        }

        /// <inheritdoc/>
        public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingModelData)
        {
            return this._instance.CanCommit(pluginWebBuildingModelData.Building);
        }

        /// <inheritdoc/>
        public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingModelData)
        {
            this._instance.LetBuildingBeCommitted(pluginWebBuildingModelData.Building);
        }

        /// <summary>Gets the BIM building linked to the given FM building.</summary>
        /// <param name="fmBuilding">The FM building.</param>
        /// <returns>The FM building with its BIM building set when one is found.</returns>
        public PluginWeb_FMBuilding GetBuildingInBim(PluginWeb_FMBuilding fmBuilding)
        {
            // Zero counts as unset just like null, so both trigger the saved-link lookup; a
            // nonzero id is kept as is.
            if (fmBuilding.BimBuildingBaseId == null || fmBuilding.BimBuildingBaseId == 0)
            {
                fmBuilding.BimBuildingBaseId = (EntityId?)this._instance.GetSavedBIMBuildingForFMBuilding(fmBuilding.MasterId);
            }

            // If the id is still null after the lookup, the same object is returned with
            // BimBuilding left as it was.
            if (fmBuilding.BimBuildingBaseId == null)
            {
                return fmBuilding;
            }

            fmBuilding.BimBuilding = this._instance.GetBIMBuilding((long)fmBuilding.BimBuildingBaseId.Value);

            return fmBuilding;
        }
    }
}
