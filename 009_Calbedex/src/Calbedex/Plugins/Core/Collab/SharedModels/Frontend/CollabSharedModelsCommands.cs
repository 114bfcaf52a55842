using System.Collections.Generic;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.Shared.Resources;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

/// <summary>
/// Methods of this class are exposed to the web panel under the namespace set by CommandsNamespace.
/// </summary>
[RpcCommand]
internal class CollabSharedModelsCommands(CollabHost host) : AbstractCollabCommands(host)
{
    private readonly CollabHost _host = host;

    public override string CommandsNamespace => ClientCollabNamespaces.SharedFilesUI;

    /// <summary>
    ///     Method used in CEF to fetch all the files in the Revit or AutoCad project + the model view associated with the
    ///     linked file.
    /// </summary>
    /// <returns>List of all files</returns>
    public List<PluginWeb_LinkedFile> GetAllLocalFiles()
    {
        // An invalid result is logged and then mapped to an empty list, so the panel never
        // receives null.
        var operationResult = _host.GetLinkedFilesFromSource();
        if (!operationResult.CheckValid())
            FileLogger.Error(operationResult.ValueName, null);
        return !operationResult.CheckValid()
            ? new List<PluginWeb_LinkedFile>()
            : operationResult.RequireValue();
    }

    /// <summary>
    ///     Method used in CEF to open the window used in the plugin to download files
    /// </summary>
    public void OpenDownloadWindow()
    {
        // Link registration runs synchronously on the helper's target thread; the panel call
        // blocks until it returns.
        ThreadHelper.Send(o => _host.RegisterLink(), null);
    }
}
