/*
 * Passes level-creation commands to the injected service without changing arguments or results.
 * The committed type and the type Initialize returns are the same list of level-creation entries,
 * so a caller can edit the initialized list and hand it back to CanCommit and Commit.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
  using Models = Calbedex.Plugins.Core.Upload.RPC.Models;


  [ExportedCommands]
  internal class LevelCreationServiceCommands : ModuleCommandSet, ICommitter<List<Models.PluginWeb_LevelCreation>, List<Models.PluginWeb_LevelCreation>>
  {
    private readonly ILevelCreationService _instance;

    internal LevelCreationServiceCommands(ILevelCreationService instance)
    {
      this._instance = instance;
    }

    public override string CommandsNamespace
    {
      get { return "LevelCreationService"; }
    }

    public void Commit(List<Models.PluginWeb_LevelCreation> obj)
    {
      this._instance.Commit(obj);
    }

    /// <summary>
    /// The service's result is returned unchanged; this class itself tracks nothing about earlier
    /// uploads.
    /// </summary>
    public bool RevertLevelCreationToLastUploadedState()
    {
      return this._instance.RevertLevelCreationToLastUploadedState();
    }

    public bool CanCommit(List<Models.PluginWeb_LevelCreation> obj)
    {
      return this._instance.CanCommit(obj);
    }

    public List<Models.PluginWeb_LevelCreation> Initialize()
    {
      return this._instance.Initialize();
    }
  }
}
