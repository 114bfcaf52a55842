/*
 * Exposes property mapping to the RPC client as an IDisciplineMappingCommands implementation,
 * forwarding each call to one PropertyUploader. Read calls supply the files, the source (id) and
 * target (name) property options, and the stored mappings. CommitPropertyMapping saves edited
 * property changes together with the mappings and a name format index, and
 * RevertMappingToInitialState reapplies the mappings.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;


namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
[RpcCommand]
internal class PropertyMappingServiceCommands : PluginCommands, IDisciplineMappingCommands
{
    private readonly PropertyUploader _instance;

    internal PropertyMappingServiceCommands(PropertyUploader instance)
    {
        _instance = instance;
    }

    public override string CommandsNamespace => GlobalCmd.Prefix_ServiceCommands + nameof(PropertyMappingServiceCommands);
    
    public List<PluginWeb_File> GetMappingFiles()
    {
        return _instance.GetFiles();
    }

    public List<KeyValueRpc_IdString> GetSourceProperties()
    {
        return _instance.GetIdOptions();
    }

    public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRpc_IdString> mappings, int nameFormatIndex)
    {
        // ToList hands SaveChanges a new list, so it does not receive the caller's own list; a
        // null mappings list throws here, before anything is saved.
        return _instance.SaveChanges(propertyChanges, mappings.ToList(), nameFormatIndex);
    }

    public List<KeyValueRpc_IdString> GetTargetProperties()
    {
        return _instance.GetNameOptions();
    }
    
    public List<KeyValueRpc_IdString> GetSavedMappings()
    {
        return _instance.GetStoredMappings();
    }

    public bool RevertMappingToInitialState()
    {
        return _instance.ApplyMappings();
    }
    public List<KeyValueRpc_IdString> GetSavedUserInputMappings()
    {
        return _instance.GetEmptyOptions();
    }

    public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, Identifier2 propertyId)
    {
        return _instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
    }
}
}
