/*
 * Shared-models command group that lists the host's filtered linked files and opens their download
 * URL. A failed listing is logged and returns an empty list, the same pattern the download
 * commands use.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

[CommandGroup]
internal class CollabSharedModelsCommands : AbstractCollabCommands
{
    private readonly LinkedFileProvider _host;

    internal CollabSharedModelsCommands(LinkedFileProvider host) : base(host)
    {
        _host = host;
    }

    public override string CommandsNamespace => "CollabSharedModelsCommands";

    public List<PluginWeb_LinkedFile> GetAllLocalFiles()
    {
        var result = _host.GetFilteredLinkedFiles();

        if (!result.ReadFlag())
            Logger.LogError(result.Label, null);
        return result.ReadFlag() ? result.GetValue() : new List<PluginWeb_LinkedFile>();
    }

    public void OpenDownloadWindow()
    {
        // Opening the URL is routed through UiDispatcher.Call with a null state argument, which
        // DoOpenDownloadWindow ignores.
        UiDispatcher.Call(DoOpenDownloadWindow, null);
    }

    private void DoOpenDownloadWindow(object o)
    {
        _host.OpenLinkedFileUrl();
    }
}
