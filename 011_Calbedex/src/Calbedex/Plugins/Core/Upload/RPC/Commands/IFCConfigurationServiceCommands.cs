/*
 * Publishes the IFC configuration service as an RPC command group. The committed value is a single
 * string and the initial data is a list of strings, and every method delegates directly to the
 * service.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
  [CommandGroup]
  internal class IFCConfigurationServiceCommands : RpcCommandGroup, ICommandService<string, List<string>>
  {
    private readonly IIfcConfigurationService _instance;

    public override string CommandsNamespace => CommandNamespaces.GetNamespace(1319952711);

    internal IFCConfigurationServiceCommands(IIfcConfigurationService instance) => this._instance = instance;

    public void Commit(string obj) => this._instance.Commit(obj);

    public bool CanCommit(string obj) => this._instance.CanCommit(obj);

    public List<string> Initialize() => this._instance.Initialize();

    /// <summary>
    /// The RPC-facing name spells IFC in capitals, while the service method spells it Ifc.
    /// </summary>
    public string GetCurrentlySelectedIFCConfig() => this._instance.GetCurrentlySelectedIfcConfig();
  }
}
