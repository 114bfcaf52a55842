/*
 * Thin command set that exposes an IBuildingSelector to the web client: Initialize returns the
 * list from GetBuildingsFromRevit, and CanCommit and Commit both unwrap Building from the commit
 * data before delegating.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [ExportedCommands]
    internal class BuildingSelectorCommands : ModuleCommandSet,
        ICommitter<PluginWeb_BuildingCommitData, List<PluginWeb_Building>>
    {
        private readonly IBuildingSelector _instance;

        internal BuildingSelectorCommands(IBuildingSelector instance)
        {
            _instance = instance;
        }

        public override string CommandsNamespace => nameof(BuildingSelectorCommands);

        public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData)
        {
            _instance.ConfirmSelection(pluginWebBuildingCommitData.Building);
        }

        /// <summary>
        /// The commit data must not be null, because Building is read from it directly; whether
        /// that building is committable is decided entirely by the selector.
        /// </summary>
        public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData)
        {
            return _instance.IsBuildingCommitable(pluginWebBuildingCommitData.Building);
        }

        public List<PluginWeb_Building> Initialize()
        {
            return _instance.GetBuildingsFromRevit();
        }
    }
}
