/*
 * Property mapping source: it lists mapping files, source and target properties, and saved and
 * user-input mappings. It reads a property's values across given file ids for an entity and
 * reverts mappings, reporting success as a bool.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IPropertyMappingService
{
    List<PluginWeb_File> GetMappingFiles();
    List<KeyValueRpc_IdString> GetSourceProperties();
    List<KeyValueRpc_IdString> GetTargetProperties();
    List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileIds, string propertyKey, EntityId entityId);
    List<KeyValueRpc_IdString> GetSavedMappings();
    List<KeyValueRpc_IdString> GetSavedUserInputMappings();
    bool RevertMappingToInitialState();
}
