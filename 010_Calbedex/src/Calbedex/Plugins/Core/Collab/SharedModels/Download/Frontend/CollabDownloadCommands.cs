/*
 * Exposes two download queries, for disciplines and linked files, by forwarding each one to the
 * DownloadHandler it is given. The same handler also supplies the collaboration context for the
 * base class. When a query fails, the error is sent to ErrorReporter and an empty list is returned
 * in place of the value.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend;

[ExportedCommands]
internal class CollabDownloadCommands : Infrastructure.AbstractCollabCommands
{
    private readonly DownloadHandler _handler;

    internal CollabDownloadCommands(DownloadHandler handler)
        : base(handler.GetCollabContext())
    {
        _handler = handler;
    }

    public override string CommandsNamespace => "Calbedex.SharedModels.Frontend.SharedModelsDownload.CollabDownloadCommands";

    public List<PluginWeb_UserGroupInfo> GetAllCollabDisciplines()
    {
        var result = _handler.GetAllCollabDisciplines();
        // The failure is reported first; the caller still receives an empty list rather than the
        // error itself.
        if (!result.IsSuccess())
        {
            ErrorReporter.Report(result.Error, null);
        }
        return result.IsSuccess() ? result.GetValue() : new List<PluginWeb_UserGroupInfo>();
    }

    public List<PluginWeb_LinkedFile> GetAllLinkedFiles()
    {
        var result = _handler.GetAllLinkedFiles();
        if (!result.IsSuccess())
        {
            ErrorReporter.Report(result.Error, null);
        }
        return result.IsSuccess() ? result.GetValue() : new List<PluginWeb_LinkedFile>();
    }
}
