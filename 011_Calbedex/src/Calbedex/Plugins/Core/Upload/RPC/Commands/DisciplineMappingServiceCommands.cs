/*
 * RPC command group that forwards discipline-mapping requests to the mapping service. The requests
 * read mapping files, source and target properties, and saved and user-input mappings, commit or
 * revert the mapping, and collect property values across files. Each method returns the service's
 * result unchanged.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
   using ClientServices;

   [CommandGroup]
   internal class DisciplineMappingServiceCommands : RpcCommandGroup, IDisciplineMappingCommands
   {
      readonly IDisciplineMappingService _instance;

      internal DisciplineMappingServiceCommands(IDisciplineMappingService instance)
      {
         _instance = instance;
      }

      public override string CommandsNamespace => "BasepointSelectorCommands";

      public List<PluginWeb_File> GetMappingFiles()
      {
         return _instance.GetMappingFiles();
      }

      public List<KeyValueRpc_IdString> GetSourceProperties()
      {
         // Source properties come from a static member of IDisciplineMappingService, so this
         // result does not depend on the injected instance.
         return IDisciplineMappingService.GetSourceProperties();
      }

      public List<KeyValueRpc_IdString> GetTargetProperties()
      {
         return _instance.GetTargetProperties();
      }

      public bool CommitDisciplineMapping(List<PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRpc_IdString> mappings)
      {
         return _instance.CommitDisciplineMapping(propertyChanges, mappings);
      }

      public List<KeyValueRpc_IdString> GetSavedMappings()
      {
         return _instance.GetSavedMappings();
      }

      public bool RevertMappingToInitialState()
      {
         return _instance.RevertMappingToInitialState();
      }

      public List<KeyValueRpc_IdString> GetSavedUserInputMappings()
      {
         return _instance.GetSavedUserInputMappings();
      }

      public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, EntityId propertyId)
      {
         // Values are gathered for the given file GUIDs; the property is passed by both name and
         // id, and the results come back as string key-value pairs.
         return _instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
      }
   }
}
