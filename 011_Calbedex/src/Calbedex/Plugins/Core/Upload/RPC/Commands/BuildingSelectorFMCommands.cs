/*
 * RPC command group over the FM building service with the same list, check and select flow as the
 * BIM building selector. GetBuildingInBim adds a step that attaches the matching BIM building to
 * an FM building.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
   [CommandGroup]
   internal class BuildingSelectorFMCommands : RpcCommandGroup, ICommandService<PluginWeb_BuildingCommitData, List<PluginWeb_FMBuilding>>
   {
      readonly IFMBuildingService _instance;

      internal BuildingSelectorFMCommands(IFMBuildingService instance)
      {
         _instance = instance;
      }

      public override string CommandsNamespace => "BuildingSelectorFMCommands";

      public List<PluginWeb_FMBuilding> Initialize()
      {
         return _instance.GetBuildingsFromFile();
      }

      public bool CanCommit(PluginWeb_BuildingCommitData pluginWebBuildingModelData)
      {
         return _instance.IsBuildingInFiles(pluginWebBuildingModelData.Building);
      }

      public void Commit(PluginWeb_BuildingCommitData pluginWebBuildingModelData)
      {
         _instance.SelectBuilding(pluginWebBuildingModelData.Building);
      }

      public PluginWeb_FMBuilding GetBuildingInBim(PluginWeb_FMBuilding fmBuilding)
      {
         // A missing or zero BIM base id is resolved from MasterId. For example, BimBuildingBaseId
         // 0 triggers the lookup, and a result of 42 leads to GetBimBuildingFromBaseId(42).
         if (!fmBuilding.BimBuildingBaseId.HasValue || (long?)fmBuilding.BimBuildingBaseId == 0)
         {
            fmBuilding.BimBuildingBaseId = (EntityId?)_instance.GetBimBuildingBaseIdFromFMBuildingBaseId(fmBuilding.MasterId);
         }
         if (!fmBuilding.BimBuildingBaseId.HasValue)
         {
            // If no BIM id is found, the building is returned without BimBuilding. In both paths
            // the argument itself is modified and returned.
            return fmBuilding;
         }
         fmBuilding.BimBuilding = _instance.GetBimBuildingFromBaseId((long)fmBuilding.BimBuildingBaseId.Value);
         return fmBuilding;
      }
   }
}
