/*
 * Exposes a file-mapping service as exported commands and passes each call unchanged to the
 * service given to the constructor. Through ICommitter, CanCommit and Commit take a list of
 * file-mapping data, and Initialize returns a context. Commit never calls CanCommit itself, so the
 * caller must run that check first.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
  using Models = Calbedex.Plugins.Core.Upload.RPC.Models;

  [ExportedCommands]
  internal class FileMappingServiceCommands : ModuleCommandSet, ICommitter<List<Models.PluginWeb_FileMappingData>, Models.PluginWeb_FileMappingContext>
  {
    private readonly IFileMappingService _instance;

    /// <summary>
    /// There is no null check: a null service is stored, and the first command call then throws a
    /// NullReferenceException.
    /// </summary>
    internal FileMappingServiceCommands(IFileMappingService instance)
    {
      this._instance = instance;
    }

    public override string CommandsNamespace
    {
      get { return "FileMappingService"; }
    }

    public Models.PluginWeb_FileMappingContext Initialize()
    {
      return this._instance.Initialize();
    }

    public string GetBuildingName()
    {
      return this._instance.GetBuildingName();
    }

    /// <summary>
    /// The file ids and a possibly null folderId are passed on as they are.
    /// </summary>
    public List<BoxPropertyDropdown> FetchFileMappingOptionsForFiles(List<string> localNativeFileIds, long? folderId)
    {
      return this._instance.FetchFileMappingOptionsForFiles(localNativeFileIds, folderId);
    }

    public bool CanCommit(List<Models.PluginWeb_FileMappingData> commitFiles)
    {
      return this._instance.CanCommit(commitFiles);
    }

    public void Commit(List<Models.PluginWeb_FileMappingData> commitFiles)
    {
      this._instance.Commit(commitFiles);
    }
  }
}
