/*
 * Abstract share page plugin that leaves the description, target and display names and the save
 * state to its subclasses. It registers a CollabShareCommands bound to itself, builds the share
 * page's start data, and on commit checks the upload client, the save state and the user's
 * discipline before uploading through shareClient. shareClient is a public field that must be
 * assigned before CommitShare runs; otherwise the commit returns a critical failure.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Collab.Share.Frontend;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

internal abstract class CollabSharePlugin : CollabPluginBase
{
    public IProjectDataService shareClient;

    protected abstract string GetDescription();

    protected abstract string GetTargetName();

    protected abstract string GetDisplayName();

    protected abstract SaveStatus GetSaveState();

    /// <summary>
    /// The user's discipline in the project, asked of the session's project-query service; missing
    /// while the session has no project.
    /// </summary>
    private Result2<FilterSet> GetCurrentUser()
    {
        // Any null link in the chain (no session, view model or query service) falls through to a
        // missing result. Callers must therefore check CheckValid before RequireValue.
        return GetSession()?.GetViewModel()?.GetProjectQueryService()?.GetFilterSets() ?? Result2<FilterSet>.CreateMissing("No project-query service: the session has no project.");
    }

    /// <summary>
    /// The share page's start data: the model and project as the host knows them, and the user's
    /// discipline when it can be read.
    /// </summary>
    public PluginWeb_ShareInitData Generate_PluginWeb_ShareInitData()
    {
        Result2<FilterSet> userInfo = GetCurrentUser();
        // UserDiscipline stays null when the discipline cannot be read, so the page gets its names
        // even without a project-query service.
        return new PluginWeb_ShareInitData
        {
            ModelName = GetDisplayName(),
            ModelPath = GetTargetName(),
            ProjectName = GetSession().GetState().GetTitle(),
            UserDiscipline = userInfo.CheckValid() ? new PluginWeb_UserGroupInfo(userInfo.RequireValue().UserDiscipline) : null
        };
    }

    protected override void AddOwnCommands(ref List<PluginCommands> commands)
    {
        // The command object gets this plugin instance, so its handlers can call
        // Generate_PluginWeb_ShareInitData and CommitShare.
        commands.Add(new CollabShareCommands(this));
    }

    public PluginWeb_ShareCommitResult CommitShare()
    {
        // A false result from the client check ends the commit as critical before any dialog is
        // shown.
        if (!ValidationHelpers.WarnIfNotNull(shareClient, StringTable.Get(1874123069)))
        {
            return PluginWeb_ShareCommitResult.FailedCritical();
        }

        var state = GetSaveState();
        // With unsaved changes the user must answer Yes to upload anyway. Any other answer,
        // including a null result when no choice is returned, aborts with a non-critical failure.
        if (state == SaveStatus.UnsavedChanges)
        {
            DialogChoice? result = MessageBoxService.QueryResult(
                StringTable.Get(1874122957),
                string.Empty,
                MessageButtons.YesNo,
                MessageIcon.Asterisk);
            if (result != DialogChoice.Yes)
            {
                FileLogger.Info(StringTable.Get(1874122877), null);
                return PluginWeb_ShareCommitResult.Failed(string.Empty);
            }
        }
        else if (state != SaveStatus.ReadyForUpload)
        {
            // Every state other than ReadyForUpload and UnsavedChanges fails here. Only NotSaved
            // gets an OK dialog; the rest are only logged with the state's value.
            if (state == SaveStatus.NotSaved)
            {
                MessageBoxService.QueryResult(
                    StringTable.Get(1874122711),
                    string.Empty,
                    MessageButtons.OK,
                    MessageIcon.Asterisk);
            }

            FileLogger.Info(string.Format(StringTable.Get(1874122643), state), null);
            return PluginWeb_ShareCommitResult.Failed(string.Empty);
        }

        var description = GetDescription();
        var displayName = GetDisplayName();
        var targetName = GetTargetName();

        // The discipline is read again at commit time instead of reusing the start data. Without
        // it there is no target id, so the commit fails as critical.
        Result2<FilterSet> userInfo = GetCurrentUser();
        if (!userInfo.CheckValid())
        {
            FileLogger.Error(StringTable.Get(1874122614) + displayName + StringTable.Get(1874122521) + userInfo.ValueName, null);
            return PluginWeb_ShareCommitResult.FailedCritical();
        }

        // The discipline id becomes the upload target id, and the subclass's description is passed
        // as the target guid.
        var options = new PageMetadata();
        options.SetTargetId(userInfo.RequireValue().UserDiscipline.Id);
        options.SetTargetName(targetName);
        options.SetTargetGuid(description);

        try
        {
            OperationResult2 uploadResult = shareClient.UploadFile(options);

            // A null result and an unsuccessful result are treated alike, both giving a critical
            // failure. The logged message is null when there is no result.
            if (uploadResult == null ||
                !uploadResult.Success)
            {
                FileLogger.Error(StringTable.Get(1874122614) + displayName + StringTable.Get(1874122537) + (uploadResult != null ? uploadResult.Message : null), null);
                return PluginWeb_ShareCommitResult.FailedCritical();
            }

            FileLogger.Info(StringTable.Get(1874122485) + displayName + StringTable.Get(1874122473) + uploadResult.Message, null);

            return PluginWeb_ShareCommitResult.Success();
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringTable.Get(1874122614) + displayName + StringTable.Get(1874122537) + ex.Message, null);
            return PluginWeb_ShareCommitResult.FailedCritical();
        }
    }
}
