/*
 * Publishes a property-mapping service through exported commands and the IMappingSource contract
 * and forwards each call to the injected IPropertyMappingService2. Getters supply the mapping
 * files, the source and target properties, and the saved mappings. CommitPropertyMapping sends
 * edits back, and the revert is passed through as well. The commit step is the only one that
 * touches an argument before forwarding: it copies the mappings list.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;
using System.Linq;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
  [ExportedCommands]
  internal class PropertyMappingServiceCommands : ModuleCommandSet, IMappingSource
  {
    private readonly IPropertyMappingService2 _instance;

    internal PropertyMappingServiceCommands(IPropertyMappingService2 instance)
    {
      this._instance = instance;
    }

    public override string CommandsNamespace
    {
      get { return "PropertyMappingService"; }
    }

    public List<Models.PluginWeb_File> GetMappingFiles()
    {
      return this._instance.GetMappingFiles();
    }

    public List<KeyValueRpc_IdString> GetSourceProperties()
    {
      return this._instance.GetSourceProperties();
    }

    public bool CommitPropertyMapping(List<Models.PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRpc_IdString> mappings, int nameFormatIndex)
    {
      // ToList gives the service a new list with the same entries, so adding or removing entries
      // there leaves the caller's list alone. A null mappings list throws ArgumentNullException
      // before the service is reached.
      return this._instance.CommitPropertyMapping(propertyChanges, mappings.ToList(), nameFormatIndex);
    }

    public List<KeyValueRpc_IdString> GetTargetProperties()
    {
      return this._instance.GetTargetProperties();
    }

    public List<KeyValueRpc_IdString> GetSavedMappings()
    {
      return this._instance.GetSavedMappings();
    }

    public bool RevertMappingToInitialState()
    {
      return this._instance.RevertMappingToInitialState();
    }

    public List<KeyValueRpc_IdString> GetSavedUserInputMappings()
    {
      return this._instance.GetSavedUserInputMappings();
    }

    public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, BuildingModelId propertyId)
    {
      return this._instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
    }
  }
}
