/*
 * Serves level creation over RPC in ICommitter form by forwarding to one LevelCreationUploader:
 * Initialize builds the list of level creations, CanCommit validates the level names in a proposed
 * list, and Commit applies that list as the chosen state.
 */
using Calbedex.Plugins.Core.Upload;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
[RpcCommand]
internal class LevelCreationServiceCommands : PluginCommands, ICommitter<List<PluginWeb_LevelCreation>, List<PluginWeb_LevelCreation>>
{
    private readonly LevelCreationUploader _instance;

    internal LevelCreationServiceCommands(LevelCreationUploader instance)
    {
        _instance = instance;
    }

    public override string CommandsNamespace => GlobalCmd.Prefix_ServiceCommands + nameof(LevelCreationServiceCommands);

    public void Commit(List<PluginWeb_LevelCreation> obj)
    {
        _instance.ApplyChosenState(obj);
    }
    /// <summary>
    /// This sits outside the ICommitter contract; it reverts by clearing selections and passes the
    /// uploader's bool back unchanged.
    /// </summary>
    public bool RevertLevelCreationToLastUploadedState()
    {
        return _instance.ClearSelections();
    }
    public bool CanCommit(List<PluginWeb_LevelCreation> obj)
    {
        return _instance.ValidateLevelNames(obj);
    }
    public List<PluginWeb_LevelCreation> Initialize()
    {
        return _instance.BuildLevelCreations();
    }
}
}
