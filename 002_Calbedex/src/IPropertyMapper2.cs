/*
 * Contract for a property mapper that lists mapping files, source and target properties and saved
 * mappings, reads one property's values across files, and reverts mappings.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IPropertyMapper2
{
    List<PluginWeb_File> GetMappingFiles();
    List<KeyValueRPC_IDString> GetSourceProperties();
    List<KeyValueRPC_IDString> GetTargetProperties();
    List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileIds, string propertyName, EntityId entityId);
    List<KeyValueRPC_IDString> GetSavedMappings();
    List<KeyValueRPC_IDString> GetSavedUserInputMappings();
    bool RevertMappingToInitialState();
}
