/*
 * Wraps an IFC configuration service as exported commands and passes every call straight to it. As
 * an ICommitter, Commit and CanCommit take a single string, and Initialize returns a list of
 * strings.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
  using Models = Calbedex.Plugins.Core.Upload.RPC.Models;

  [ExportedCommands]
  internal class IFCConfigurationServiceCommands : ModuleCommandSet, ICommitter<string, List<string>>
  {
    private readonly IIfcConfigurationService _instance;

    internal IFCConfigurationServiceCommands(IIfcConfigurationService instance)
    {
      this._instance = instance;
    }

    public override string CommandsNamespace
    {
      get { return "IFCConfigurationService"; }
    }

    /// <summary>
    /// This does not consult CanCommit first, so the caller has to make that check before
    /// committing.
    /// </summary>
    public void Commit(string obj)
    {
      this._instance.Commit(obj);
    }

    public bool CanCommit(string obj)
    {
      return this._instance.CanCommit(obj);
    }

    public List<string> Initialize()
    {
      return this._instance.Initialize();
    }

    public string GetCurrentlySelectedIFCConfig()
    {
      return this._instance.GetCurrentlySelectedIFCConfig();
    }
  }
}
