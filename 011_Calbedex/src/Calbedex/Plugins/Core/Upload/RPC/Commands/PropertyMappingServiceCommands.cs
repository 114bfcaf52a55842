/*
 * Publishes the property mapping service as an RPC command group through
 * IDisciplineMappingCommands rather than the generic ICommandService. Every member except
 * CommitPropertyMapping forwards directly to the service, and that method copies the mappings list
 * before passing it on.
 */
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
  [CommandGroup]
  internal class PropertyMappingServiceCommands : RpcCommandGroup, IDisciplineMappingCommands
  {
    private readonly IPropertyMappingService _instance;

    public override string CommandsNamespace => CommandNamespaces.GetNamespace(1319952583);

    internal PropertyMappingServiceCommands(IPropertyMappingService instance) => this._instance = instance;

    public List<PluginWeb_File> GetMappingFiles() => this._instance.GetMappingFiles();

    public List<KeyValueRpc_IdString> GetSourceProperties() => this._instance.GetSourceProperties();

    public bool CommitPropertyMapping(
      List<PluginWeb_PropertyChanges> propertyChanges,
      List<KeyValueRpc_IdString> mappings,
      int nameFormatIndex)
    {
      // ToList builds a new list, so the service gets a different list object than the caller's. A
      // null mappings list throws ArgumentNullException here before the service is reached.
      return this._instance.CommitPropertyMapping(propertyChanges, mappings.ToList<KeyValueRpc_IdString>(), nameFormatIndex);
    }

    public List<KeyValueRpc_IdString> GetTargetProperties() => this._instance.GetTargetProperties();

    public List<KeyValueRpc_IdString> GetSavedMappings() => this._instance.GetSavedMappings();

    /// <summary>
    /// This reverts to the initial state, unlike the level groups, which revert to the last
    /// uploaded state.
    /// </summary>
    public bool RevertMappingToInitialState() => this._instance.RevertMappingToInitialState();

    public List<KeyValueRpc_IdString> GetSavedUserInputMappings() => this._instance.GetSavedUserInputMappings();

    public List<KeyValueStringString> GetPropertyValuesOnFiles(
      List<string> fileGuids,
      string propertyName,
      EntityId propertyId)
    {
      // The property name and the EntityId are both forwarded unchanged.
      return this._instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
    }
  }
}
