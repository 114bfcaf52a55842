/*
 * Serves level mapping over RPC in the same ICommitter form, forwarding to one
 * LevelMappingUploader: Initialize loads the current mappings, CanCommit validates a proposed
 * list, and Commit applies it.
 */
using Calbedex.Plugins.Core.Upload;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
[RpcCommand]
internal class LevelMappingServiceCommands : PluginCommands, ICommitter<List<PluginWeb_LevelMapping>, List<PluginWeb_LevelMapping>>
{
    private readonly LevelMappingUploader _instance;

    internal LevelMappingServiceCommands(LevelMappingUploader instance)
    {
        _instance = instance;
    }

    public override string CommandsNamespace => GlobalCmd.Prefix_ServiceCommands + nameof(LevelMappingServiceCommands);

    public void Commit(List<PluginWeb_LevelMapping> obj)
    {
        _instance.ApplyLevelMappings(obj);
    }
    /// <summary>
    /// The revert works by resyncing the project levels, and the uploader's bool result goes back
    /// to the caller as is.
    /// </summary>
    public bool RevertLevelMappingToLastUploadedState()
    {
        return _instance.SyncProjectLevels();
    }
    public bool CanCommit(List<PluginWeb_LevelMapping> obj)
    {
        return _instance.ValidateLevelMappings(obj);
    }
    public List<PluginWeb_LevelMapping> Initialize()
    {
        return _instance.LoadLevelMappings();
    }
}
}
