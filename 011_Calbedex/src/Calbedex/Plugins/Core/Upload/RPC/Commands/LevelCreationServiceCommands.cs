/*
 * Publishes the level creation service as an RPC command group over lists of
 * PluginWeb_LevelCreation, which serve as both the initial data and the committed data. Each
 * command is a one-line delegation to the service.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
  [CommandGroup]
  internal class LevelCreationServiceCommands : 
    RpcCommandGroup,
    ICommandService<List<PluginWeb_LevelCreation>, List<PluginWeb_LevelCreation>>
  {
    private readonly ILevelCreationService _instance;

    /// <summary>
    /// This passes the same numeric key as the level mapping and property mapping groups.
    /// </summary>
    public override string CommandsNamespace => CommandNamespaces.GetNamespace(1319952583);

    internal LevelCreationServiceCommands(ILevelCreationService instance) => this._instance = instance;

    public void Commit(List<PluginWeb_LevelCreation> obj) => this._instance.Commit(obj);

    /// <summary>
    /// This gets a group-specific name because the level mapping group also exposes a revert
    /// command that calls a service method of the same name.
    /// </summary>
    public bool RevertLevelCreationToLastUploadedState() => this._instance.RevertToLastUploadedState();

    public bool CanCommit(List<PluginWeb_LevelCreation> obj) => this._instance.CanCommit(obj);

    public List<PluginWeb_LevelCreation> Initialize() => this._instance.Initialize();
  }
}
