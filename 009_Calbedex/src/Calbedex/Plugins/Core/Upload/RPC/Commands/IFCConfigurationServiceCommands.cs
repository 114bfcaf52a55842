/*
 * Serves the IFC configuration choice over RPC by forwarding each call to one IfcUploadController:
 * Initialize lists the asset names to pick from, CanCommit checks a candidate with IsNotEmpty,
 * Commit assigns it, and GetCurrentlySelectedIFCConfig reads back the current name.
 */
using Calbedex.Plugins.Core.Upload;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
[RpcCommand]
internal class IFCConfigurationServiceCommands : PluginCommands, ICommitter<string, List<string>>
{
    private readonly IfcUploadController _instance;

    internal IFCConfigurationServiceCommands(IfcUploadController instance)
    {
        _instance = instance;
    }

    /// <summary>
    /// The namespace is built with nameof, so renaming the class changes the namespace that callers
    /// must use.
    /// </summary>
    public override string CommandsNamespace => GlobalCmd.Prefix_ServiceCommands + nameof(IFCConfigurationServiceCommands);
    public void Commit(string obj)
    {
        _instance.AssignIfcConfiguration(obj);
    }

    public bool CanCommit(string obj)
    {
        return _instance.IsNotEmpty(obj);
    }

    public List<string> Initialize()
    {
        return _instance.GetAssetNames();
    }

    public string GetCurrentlySelectedIFCConfig()
    {
        return _instance.GetCurrentName();
    }
}
}
