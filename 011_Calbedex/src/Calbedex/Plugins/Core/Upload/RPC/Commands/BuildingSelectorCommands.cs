/*
 * RPC command group over the building service: Initialize lists the buildings read from the files,
 * CanCommit checks that the chosen building is among them, and Commit selects it. Commit does not
 * repeat the check itself.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
   using ClientServices;

   [CommandGroup]
   internal class BuildingSelectorCommands : RpcCommandGroup, ICommandService<PluginWeb_BuildingCommitData, List<PluginWeb_Building>>
   {
      readonly IBuildingService _instance;

      internal BuildingSelectorCommands(IBuildingService instance)
      {
         _instance = instance;
      }

      public override string CommandsNamespace => "BuildingSelectorCommands";

      public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData)
      {
         _instance.SelectBuilding(pluginWebBuildingCommitData.Building);
      }

      /// <summary>
      /// The commit data must be non-null, since its Building is read without a check.
      /// </summary>
      public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingCommitData)
      {
         return _instance.IsBuildingInFiles(pluginWebBuildingCommitData.Building);
      }

      public List<PluginWeb_Building> Initialize()
      {
         return _instance.GetBuildingsFromFile();
      }
   }
}
