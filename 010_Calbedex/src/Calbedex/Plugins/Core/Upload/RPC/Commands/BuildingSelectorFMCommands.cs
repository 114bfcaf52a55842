/*
 * Command set over an IBuildingFmSelector. Initialize, CanCommit and Commit delegate as the plain
 * building selector does, unwrapping Building from the commit data, and GetBuildingInBim attaches
 * the matching building object to the fmBuilding argument.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [ExportedCommands]
    internal class BuildingSelectorFMCommands : ModuleCommandSet,
        ICommitter<PluginWeb_BuildingCommitData, List<PluginWeb_FMBuilding>>
    {
        private readonly IBuildingFmSelector _instance;

        internal BuildingSelectorFMCommands(IBuildingFmSelector instance)
        {
            _instance = instance;
        }

        public override string CommandsNamespace => nameof(BuildingSelectorFMCommands);

        public List<PluginWeb_FMBuilding> Initialize()
        {
            return _instance.GetBuildingsFromRevit();
        }

        public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingModelData)
        {
            return _instance.IsBuildingCommitable(pluginWebBuildingModelData.Building);
        }

        public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingModelData)
        {
            _instance.ConfirmSelection(pluginWebBuildingModelData.Building);
        }

        /// <summary>
        /// Matches the Fm Building with the Building object, updates the BimBuildingBaseId with the correct id (because bimBuildingBaseId is just a copy from the masterId)
        /// </summary>
        /// <param name="fmBuilding">the fmBuilding that is typically coming from .commit()</param>
        /// <returns>PluginWeb_FMBuilding</returns>
        public PluginWeb_FMBuilding GetBuildingInBim(PluginWeb_FMBuilding fmBuilding)
        {
            // A missing or zero BimBuildingBaseId is treated as unset and replaced by the id the
            // selector finds for MasterId; for example, BimBuildingBaseId 0 with MasterId 42 calls
            // GetBuildingIdFromMasterId(42).
            if (fmBuilding.BimBuildingBaseId == null || fmBuilding.BimBuildingBaseId == 0)
            {
                fmBuilding.BimBuildingBaseId = (BuildingModelId?)_instance.GetBuildingIdFromMasterId(fmBuilding.MasterId);
            }
            // If the lookup also gives no id, the argument comes back unchanged, with BimBuilding
            // left as it was.
            if(fmBuilding.BimBuildingBaseId == null)
            {
                return fmBuilding;
            }
            PluginWeb_Building building = _instance.GetBuildingById((long)fmBuilding.BimBuildingBaseId.Value);
            // The object passed in is itself modified and returned, so a caller holding it sees
            // the new BimBuilding and id.
            fmBuilding.BimBuilding = building;
            return fmBuilding;
        }
    }
}
