/*
 * Exposes a file mapping service as an RPC command group by passing every call unchanged to the
 * injected service and returning its result. Initialize supplies the context,
 * FetchFileMappingOptionsForFiles supplies dropdown options, and CanCommit and Commit take the
 * edited mapping list.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
  [CommandGroup]
  internal class FileMappingServiceCommands : RpcCommandGroup, ICommandService<List<PluginWeb_FileMappingData>, PluginWeb_FileMappingContext>
  {
    private readonly IFileMappingService _instance;

    public override string CommandsNamespace => CommandNamespaces.GetNamespace(1319952681);

    /// <summary>
    /// The service is stored without a null check, so a null instance fails only when a command
    /// first calls it.
    /// </summary>
    internal FileMappingServiceCommands(IFileMappingService instance) => this._instance = instance;

    public PluginWeb_FileMappingContext Initialize() => this._instance.Initialize();

    public string GetBuildingName() => this._instance.GetBuildingName();

    public List<BoxPropertyDropdown> FetchFileMappingOptionsForFiles(
      List<string> localNativeFileIds,
      long? folderId)
    {
      // A null folderId is passed on as null.
      return this._instance.FetchFileMappingOptionsForFiles(localNativeFileIds, folderId);
    }

    public bool CanCommit(List<PluginWeb_FileMappingData> commitFiles)
    {
      return this._instance.CanCommit(commitFiles);
    }

    public void Commit(List<PluginWeb_FileMappingData> commitFiles)
    {
      this._instance.Commit(commitFiles);
    }
  }
}
