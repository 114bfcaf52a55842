/*
 * Forwards frontend requests to SharedModelsHost. It lists local files, reporting a failed result
 * and returning an empty list instead. It also opens the download window on the UI thread.
 * PluginWeb_LinkedFile wraps a LinkedFileData: its Status is worked out once when the object is
 * built, while its other properties read the wrapped data on every access. PluginWeb_UserGroupInfo
 * copies a group's id, as text, and its name.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

[ExportedCommands]
internal class CollabSharedModelsCommands : Infrastructure.AbstractCollabCommands
{
    private readonly SharedModelsHost _host;

    internal CollabSharedModelsCommands(SharedModelsHost host)
        : base(host)
    {
        _host = host;
    }

    public override string CommandsNamespace => "Calbedex.SharedModels.Frontend.CollabSharedModelsCommands";

    public List<PluginWeb_LinkedFile> GetAllLocalFiles()
    {
        var result = _host.GetAllLocalFiles();
        if (!result.IsSuccess())
        {
            ErrorReporter.Report(result.Error, null);
        }
        return result.IsSuccess() ? result.GetValue() : new List<PluginWeb_LinkedFile>();
    }

    public void OpenDownloadWindow()
    {
        // The host call is handed to UiDispatcher to run on the UI thread rather than being made
        // directly on the calling thread.
        UiDispatcher.RunInUiThreadFireAndForget(_ => _host.OpenDownloadWindow(), null);
    }
}

public class PluginWeb_LinkedFile
{
    private readonly LinkedFileData _linkedFile;

    public PluginWeb_LinkedFile(LinkedFileData linkedFile)
    {
        _linkedFile = linkedFile;
        bool isLinkedAndSynced = _linkedFile.GetLinkType().IsLinked() && !_linkedFile.GetLinkType().IsTrueSynced();
        // Status is worked out from two questions. A file that is linked but not true-synced gives
        // OutOfSync if it has a conflict, otherwise UpToDate. Any other file gives Conflict if it
        // has a conflict, otherwise NeedsUpdate.
        Status = isLinkedAndSynced
            ? _linkedFile.HasConflict()
                ? LinkedFileStatus.OutOfSync
                : LinkedFileStatus.UpToDate
            : _linkedFile.HasConflict()
                ? LinkedFileStatus.Conflict
                : LinkedFileStatus.NeedsUpdate;
    }

    public string FileId => _linkedFile.GetLinkedFile().GetId().ToString();

    public string Name => _linkedFile.GetLinkedFile().GetName();

    public string UpdatedDate => _linkedFile.GetLinkedFile().GetUpdatedAt().ToString();

    /// <summary>
    /// Status is a public field, fixed in the constructor, so later changes to the wrapped data do
    /// not update it.
    /// </summary>
    public LinkedFileStatus Status;
    public bool IsSelected { get; set; }
    /// <summary>
    /// Title and ActiveView are resource strings looked up by fixed ids and do not depend on the
    /// wrapped file.
    /// </summary>
    public string Title => ResourceStrings.GetString(-833949686);

    public string ActiveView => ResourceStrings.GetString(-833949692);

    public string DisciplineId => _linkedFile.GetDisciplineId().ToString();

    public bool CanRemove => _linkedFile.GetLinkType().CanRemoveLinkType();
}

public class PluginWeb_UserGroupInfo
{
    public PluginWeb_UserGroupInfo(UserGroupData userGroupInfo)
    {
        string idAsString = userGroupInfo.Id.ToString();
        Id = idAsString;
        Name = userGroupInfo.Name;
    }

    public string Id { get; set; }

    public string Name { get; set; }
}
