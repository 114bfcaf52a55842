/*
 * Exposes the level-mapping service as exported commands, each method a direct pass-through.
 * Initialize, CanCommit and Commit share one list type, so the list Initialize returns already has
 * the shape the commit methods accept.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
  using Models = Calbedex.Plugins.Core.Upload.RPC.Models;


  [ExportedCommands]
  internal class LevelMappingServiceCommands : ModuleCommandSet, ICommitter<List<Models.PluginWeb_LevelMapping>, List<Models.PluginWeb_LevelMapping>>
  {
    private readonly ILevelMappingService _instance;

    internal LevelMappingServiceCommands(ILevelMappingService instance)
    {
      this._instance = instance;
    }

    public override string CommandsNamespace
    {
      get { return "LevelMappingService"; }
    }

    public void Commit(List<Models.PluginWeb_LevelMapping> obj)
    {
      this._instance.Commit(obj);
    }

    /// <summary>
    /// The bool comes straight from the service; this class holds no state besides the service
    /// reference, so a revert changes nothing here.
    /// </summary>
    public bool RevertLevelMappingToLastUploadedState()
    {
      return this._instance.RevertLevelMappingToLastUploadedState();
    }

    public bool CanCommit(List<Models.PluginWeb_LevelMapping> obj)
    {
      return this._instance.CanCommit(obj);
    }

    public List<Models.PluginWeb_LevelMapping> Initialize()
    {
      return this._instance.Initialize();
    }
  }
}
