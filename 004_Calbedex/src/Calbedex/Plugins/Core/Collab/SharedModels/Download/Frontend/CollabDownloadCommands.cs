/*
 * A download command module under "collabDownloadCmd". The two list queries log a failed result
 * and return an empty list, so the caller always gets a list. The two download methods pass their
 * results straight through from the handler.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend;

[CollabFeature]
internal class CollabDownloadCommands : AbstractCollabCommands
{
    private readonly IDownloadHost _handler;

    /// <summary>
    /// The panel comes from the handler's host window. A null window becomes a null host, which the
    /// base class tolerates, while a window of another type makes the cast throw.
    /// </summary>
    internal CollabDownloadCommands(IDownloadHost handler) : base((CollabPanelBase)handler.GetHostWindow()) => _handler = handler;

    public override string CommandsNamespace => "collabDownloadCmd";

    public List<PluginWeb_UserGroupInfo> GetAllCollabDisciplines()
    {
        var result = _handler.GetAllCollabDisciplines();
        // A null result matches neither property pattern, so nothing is logged and the method
        // returns an empty list.
        if(result is { IsSuccess: false }) DiagnosticLogger.LogError(result.ErrorMessage, null);

        return result is { IsSuccess: true } ? result.ResultObject : [];
    }

    public List<PluginWeb_LinkedFile> GetAllLinkedFiles()
    {
        var result = _handler.GetAllLinkedFiles();
        if(result is { IsSuccess: false }) DiagnosticLogger.LogError(result.ErrorMessage, null);

        return result is { IsSuccess: true } ? result.ResultObject : [];
    }

    /// <summary>
    /// No success check here: whatever the handler returns, including failures, reaches the caller
    /// unchanged.
    /// </summary>
    public Dictionary<FileKey, ModelLink> DownloadFilesFromProjectFileBrowser(List<FileKey> fileKeys) => _handler.DownloadFilesFromProjectFileBrowser(fileKeys);
    public ModelLink DownloadFileFromProjectFileBrowser(FileKey fileKey) => _handler.DownloadFileFromProjectFileBrowser(fileKey);
}
