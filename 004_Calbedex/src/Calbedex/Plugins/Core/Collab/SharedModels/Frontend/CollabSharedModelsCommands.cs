/*
 * Exposes the linked files reachable through the link service under "collabSharedModelsCmd" and
 * opens the download page.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Collab.Infrastructure;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

[CollabFeature]
internal class CollabSharedModelsCommands : AbstractCollabCommands
{
    private readonly CollabLinkService _host;

    internal CollabSharedModelsCommands(CollabLinkService host) : base((CollabPanelBase)host) => _host = host;

    public override string CommandsNamespace => "collabSharedModelsCmd";

    public List<PluginWeb_LinkedFile> GetAllLocalFiles()
    {
        // A failed result is logged. A failed or null result both end with an empty list.
        var result = _host.GetAccessibleLinkedFiles();
        if(result is { IsSuccess: false }) DiagnosticLogger.LogError(result.ErrorMessage, null);

        return result is { IsSuccess: true } ? result.ResultObject : [];
    }

    /// <summary>
    /// OpenCollabPage is handed to Dispatcher2.PostToMainContext instead of being called here. The
    /// state argument is null, and the lambda ignores it.
    /// </summary>
    public void OpenDownloadWindow() => Dispatcher2.PostToMainContext(_ => _host.OpenCollabPage(), null);
}
