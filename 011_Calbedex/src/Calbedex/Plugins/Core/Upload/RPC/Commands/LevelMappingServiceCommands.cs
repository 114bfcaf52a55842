/*
 * Publishes the level mapping service as an RPC command group over lists of
 * PluginWeb_LevelMapping, which serve as both the initial data and the committed data. Each
 * command forwards directly to the service.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
  [CommandGroup]
  internal class LevelMappingServiceCommands : 
    RpcCommandGroup,
    ICommandService<List<PluginWeb_LevelMapping>, List<PluginWeb_LevelMapping>>
  {
    private readonly ILevelMappingService _instance;

    public override string CommandsNamespace => CommandNamespaces.GetNamespace(1319952583);

    internal LevelMappingServiceCommands(ILevelMappingService instance) => this._instance = instance;

    public void Commit(List<PluginWeb_LevelMapping> obj) => this._instance.Commit(obj);

    /// <summary>
    /// The name differs from the creation group's revert command, although both call
    /// RevertToLastUploadedState on their own service.
    /// </summary>
    public bool RevertLevelMappingToLastUploadedState() => this._instance.RevertToLastUploadedState();

    public bool CanCommit(List<PluginWeb_LevelMapping> obj) => this._instance.CanCommit(obj);

    public List<PluginWeb_LevelMapping> Initialize() => this._instance.Initialize();
  }
}
