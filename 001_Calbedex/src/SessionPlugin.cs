/*
 * Builds the plugin's configuration: a project selection list merged from host projects, stored
 * project settings and remote product data, plus web-view and session command sets. Choosing a
 * project checks it against validation and an MFA rule, then switches the host to that project on
 * the action runner. A successful switch activates the context and closes and disposes this
 * plugin. Executing the plugin opens its window through the action runner and subscribes a
 * disconnect handler, which also closes and disposes the plugin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.RPC.Commands;
using TalbeZa.Core.SharedCommands;
using FluentValidation.Results;

internal sealed class SessionPlugin : PluginBase
{
    /// <summary>
    /// Fills ModelFile with the built selection and Rooms with two command sets: shared web-view
    /// commands using a WebViewBehaviour, and session commands.
    /// </summary>
    protected override CommitPayload SetPluginProperties()
    {
        CommitPayload config = default(CommitPayload);
        List<ProjectState> projects = GetModelProjects();
        string description = GetDescription();
        // Choosing an entry in the selection calls OpenCyvaNixLight with that project.
        ProjectSelection selection = new ProjectSelection(new Action<ProjectState>(OpenCyvaNixLight), projects, description);
        config.ModelFile = selection.Build();

        var commonInstructions = new List<PluginCommands>()
        {
            new WebViewSharedCommands()
            {
                WebViewSharedCommandsBehaviour = new WebViewBehaviour()
            },
            new SessionCommands()
        };

        config.Rooms = commonInstructions;
        return config;
    }

    private List<ProjectState> GetModelProjects()
    {
        List<ProductItem> remoteTypeModelSettings = default;
        List<PluginProjectSetting> projectSettingsToSend = new List<PluginProjectSetting>();
        // The host's projects form the base of the list, and each one becomes a ProjectState
        // before any stored settings are merged in.
        List<ProjectBase> getModelProjectsFromCyvaNix = CurrentHost().LoadAvailableProjects();

        // Outside Revit, projects already linked to CyvaNix are dropped, so the remote product
        // lookup below is skipped for other programs.
        if (PluginSession.GetProgramType() != CadProgram.Revit)
        {
            getModelProjectsFromCyvaNix = getModelProjectsFromCyvaNix
                    .Where(x => !x.LinkStatuses.Contains(ApplicationKind.CyvaNix))
                    .ToList();
        }

        var cyvaNixProps = getModelProjectsFromCyvaNix
            .Exists(x => x.LinkStatuses.Contains(ApplicationKind.CyvaNix));

        // Remote product data is fetched only when at least one listed project is linked to
        // CyvaNix; otherwise an empty list keeps the later loop inert.
        remoteTypeModelSettings = cyvaNixProps ? GetProductsFromRemoteProps()
                : new List<ProductItem>();

        bool gotValues;
        // Settings are taken from the plugin settings service first. When it reports no values,
        // including when the service is missing or throws, they are read from the active program
        // instead.
        List<KeyValuePair<string, PluginProjectSetting>> propsOnFile = GetPropertiesOnFile(out gotValues);
        projectSettingsToSend = new List<PluginProjectSetting>();

        if (gotValues)
            propsOnFile.ForEach(x => projectSettingsToSend.Add(x.Value));
        else
            projectSettingsToSend = GetPropertiesFromFile();

        var dataToSend = new List<ProjectState>();

        // With no settings and no remote products the result is empty, even if the host returned
        // projects, because those are added only after this check.
        if (projectSettingsToSend.Count + remoteTypeModelSettings.Count <= 0)
            return dataToSend;

        dataToSend.AddRange(getModelProjectsFromCyvaNix.Select(a => new ProjectState(a)));

        foreach (var projectSetting in projectSettingsToSend)
        {
            // A setting is matched to a listed entry by SiteRightId. When there is no match, a new
            // ProjectState is built from the setting itself.
            var modelLibraryMapping = dataToSend.Find(a =>
                (a.SiteRightId == projectSetting.SiteRightID)) ?? new ProjectState(projectSetting);

            modelLibraryMapping.ApplyProjectSetting(projectSetting);
            // The summary is the key of the on-file entry whose ProjectID value equals this
            // entry's. An unmatched Find yields a default pair with a null Key, and a null
            // propsOnFile also ends in null, so both cases give an empty string.
            modelLibraryMapping.SetSummary((propsOnFile?.Find(x => x.Value.ProjectID?.GetValue() ==
                modelLibraryMapping.ProjectId?.GetValue()).Key) ?? string.Empty);

            // An entry is appended when its Id is 0 or when no entry in the list has that Id yet.
            // For example, a new entry with Id 7 is not added if a host project with Id 7 is
            // already listed.
            if (modelLibraryMapping.Id == 0 ||
                !dataToSend.Select(a => a.Id).Contains(modelLibraryMapping.Id))
            {
                dataToSend.Add(modelLibraryMapping);
            }
        }

        foreach (var remoteModelSetting in remoteTypeModelSettings)
        {
            // Find returns null when no entry has this site user id, and that item is then
            // skipped.
            dataToSend.Find(a => a.SiteRightId == remoteModelSetting.SiteUserId)
                ?.ApplyProductItem(remoteModelSetting);
        }

        // Favorited entries come first, because true sorts before false in descending order, and
        // within each group entries are sorted by Name ascending.
        return dataToSend.OrderByDescending(a => a.GetIsFavorited()).ThenBy(a => a.Name).ToList();
    }

    /// <summary>
    /// Selection callback. A null project only logs a warning. Otherwise the project's name and id
    /// are logged, and a validation failure logs its formatted message when that message is not
    /// empty and then stops.
    /// </summary>
    private void OpenCyvaNixLight(ProjectState cyvaNixLight)
    {
        if (cyvaNixLight == null)
        {
            FileLogger.Warn(StringResolver.Resolve(539610917), null);
            return;
        }

        FileLogger.Info(string.Format(StringResolver.Resolve(539610884), cyvaNixLight.Name, cyvaNixLight.Id), null);
        CadModuleFilter validator = new CadModuleFilter();
        ValidationResult validationResult = validator.ValidateAndReport(cyvaNixLight, MessageBoxPreset.Affirmative);

        if (!validationResult.IsValid)
        {
            ErrorCatalog.Message2 mergedMessage = new ErrorCatalog.Message2(
                ValidationReporter.FormatResult(validationResult), Array.Empty<object>());

            if (!mergedMessage.IsEmpty())
                FileLogger.Error(mergedMessage.GetMessage(), null);

            return;
        }
        // The switch is blocked only when all three hold: the project requires MFA, the session is
        // not MFA-authenticated, and the project has QA or free BIM access. The message joins two
        // catalog descriptions with a resolved separator.
        if (cyvaNixLight.GetMfaRequired() && !SessionManager.IsMfaAuthenticated() && cyvaNixLight.HasQaOrFreeBimAccess())
        {
            MessageBoxPreset message = MessageBoxPreset.Negative;
            message.SetDetail(ErrorCatalog.BimTrackerLimited1.GetDescription() + StringResolver.Resolve(539593483) +
                ErrorCatalog.BimTrackerLimited2.GetDescription());
            StoreGateway.ShowMessage(message);
            return;
        }
        // Reached only after validation and the MFA check pass. The switch runs through
        // ActionRunner rather than inline.
        ActionRunner.Dispatch(new Action(() => SwitchToProject(cyvaNixLight)), null);
    }

    /// <summary>
    /// A failed host switch is logged with the project name and exception message, and OnPrepare is
    /// skipped, so the plugin stays open. On success, OnPrepare closes and disposes the plugin.
    /// </summary>
    private void SwitchToProject(ProjectState project)
    {
        try
        {
            GetHost().SwitchProject(project);
        }
        catch (Exception exception)
        {
            FileLogger.Error(string.Concat(StringResolver.Resolve(539611032), project.Name, StringResolver.Resolve(539611110), exception.Message), exception);
            return;
        }

        OnPrepare();
    }

    /// <summary>
    /// Returns null when the settings service is absent or throws. The out flag is false in both of
    /// those cases, which makes the caller fall back to the active program's settings.
    /// </summary>
    private List<KeyValuePair<string, PluginProjectSetting>> GetPropertiesOnFile(out bool propsOnFile)
    {
        bool flagSetPropertiesFile = false;
        List<KeyValuePair<string, PluginProjectSetting>> projectSettingsExistsOnFile = null;

        try
        {
            var service = SessionManager.GetPluginSettings();
            if (service != null)
                projectSettingsExistsOnFile = service.GetProjectSettings(out flagSetPropertiesFile);
        }
        catch (Exception message)
        {
            FileLogger.Error(StringResolver.Resolve(539610968) + message.Message, message);
            flagSetPropertiesFile = false;
        }

        propsOnFile = flagSetPropertiesFile;
        return projectSettingsExistsOnFile;
    }

    /// <summary>
    /// Any failure is logged, with network, cancel and validation errors logged separately, and the
    /// empty list created at the start is returned instead of null.
    /// </summary>
    private List<PluginProjectSetting> GetPropertiesFromFile()
    {
        List<PluginProjectSetting> model = new List<PluginProjectSetting>();

        try
        {
            var settingsFromFile = GetHost().GetPluginHost().GetActiveProgram().GetProjectSettings();
            model = settingsFromFile;
        }
        catch (XmlApiClientBase.NetworkFault ex)
        {
            FileLogger.Error(StringResolver.Resolve(539610800), ex);
        }
        catch (XmlApiClientBase.CancelError exception)
        {
            FileLogger.Error(StringResolver.Resolve(539610877), exception);
        }
        catch (XmlApiClientBase.ValidationException2 badRequestException)
        {
            FileLogger.Error(StringResolver.Resolve(539610677), badRequestException);
        }
        catch (Exception exception)
        {
            FileLogger.Error(StringResolver.Resolve(539610731), exception);
        }

        return model;
    }

    /// <summary>
    /// Sends the session token to the request context's product lookup. Returns an empty list when
    /// there is no plugin host or request context, or when any exception occurs.
    /// </summary>
    private List<ProductItem> GetProductsFromRemoteProps()
    {
        string fileId;
        ErrorResponseHandler host;
        List<ProductItem> productItems = new List<ProductItem>();

        try
        {
            fileId = SessionManager.GetSessionToken();

            var supportData = SessionManager.GetOrCreatePluginHost();

            if (supportData == null)
                host = null;
            else
                host = supportData.GetRequestContext();

            if (host == null)
                return productItems;

            productItems = host.GetProductItems(fileId);
        }
        catch (XmlApiClientBase.NetworkFault exception)
        {
            FileLogger.Error(StringResolver.Resolve(539610529), exception);
        }
        catch (XmlApiClientBase.CancelError exception)
        {
            FileLogger.Error(StringResolver.Resolve(539610609), exception);
        }
        catch (XmlApiClientBase.ValidationException2 exception)
        {
            FileLogger.Error(StringResolver.Resolve(539610416), exception);
        }
        catch (Exception exception)
        {
            FileLogger.Error(StringResolver.Resolve(539610477), exception);
        }

        return productItems;
    }

    /// <summary>
    /// Available only while the current state has an active document.
    /// </summary>
    public override bool CanExecute() =>
        StoreGateway.GetCurrentState().GetActiveDocument() != null;

    protected override void ExecuteCore()
    {
        ActionRunner.Dispatch(new Action(OpenPluginWindow), null);
    }

    /// <summary>
    /// Activates the context, then closes and disposes this instance, so after OnPrepare the plugin
    /// is no longer open.
    /// </summary>
    protected override void OnPrepare()
    {
        GetContext().Activate();
        PreventAndDisposePlugin();
    }

    /// <summary>
    /// Not utilized in this plugin implementation
    /// </summary>
    protected override void OnInitialized()
    {
    }

    /// <summary>
    /// Incoming notifications are ignored.
    /// </summary>
    protected override void ProcessRequest(string message, Notifier.NotificationKind type, int calbedexApiMessageId)
    {
    }

    /// <summary>
    /// Disconnect handler. It unsubscribes itself before closing and disposing, so a later
    /// disconnect does not run it again. The removal is skipped when GetConfig returns null.
    /// </summary>
    private void OnActivateStarted(object o, EventArgs eventArgs)
    {
        FileLogger.Info(StringResolver.Resolve(539610271), null);
        if (GetConfig() != null)
        {
            GetConfig().RemoveDisconnectedHandler(new EventHandler(OnActivateStarted));
        }
        PreventAndDisposePlugin();
    }

    private void PreventAndDisposePlugin()
    {
        Close();
        Dispose();
    }

    /// <summary>
    /// Subscribes to the session's disconnect event before registering the session with the context
    /// for disposal.
    /// </summary>
    private void OpenPluginWindow()
    {
        IServerSession window = GetConfig();
        window.AddDisconnectedHandler(new EventHandler(OnActivateStarted));
        FileLogger.Info(StringResolver.Resolve(539610360), null);
        GetContext().RegisterDispose(GetConfig());
    }
}
