/*
 * Manages one upload session for the host plugin, from opening the upload window to handing the
 * chosen files to the upload controller. CanExecute builds a fresh UploadController and creates
 * the ValidationReport. It then runs the pre-upload check that opens a session, and loads and
 * prepares the controller before making it current. After that the web client calls in through the
 * UploadServiceCommands registered by CreateClientServices: component layout, previews, file info,
 * property edits, column visibility and finally ExportAndUpload, which validates files and
 * components before loading them. Results go back to the client through UseUploadService, mostly
 * on mainSession, so CreateClientServices must have run before any method that pushes to the
 * client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.RPC.Commands;
using Calbedex.Plugins.Core.RPC.Models;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.ClientServices;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using TalbeZa.Core.SharedCommands;
using FluentValidationResult = FluentValidation.Results.ValidationResult;
using MessageBoxCommands = TalbeZa.Core.SharedCommands.MessageBoxCommands;

/// <summary>
/// Abstract base: a subclass supplies the upload session through CreateUploadClientServiceContext
/// and may override CreateUploadController, CreatePluginRegistry, ValidateFilesForUpload and the
/// two change hooks at the end.
/// </summary>
internal abstract class UploadCoordinator : PluginBase
{
    /// <summary>
    /// Set only by CanExecute, so it is null until the first successful project check; controller
    /// loading, component matching and model creation all read it.
    /// </summary>
    private ValidationReport validationReport;

    private UploadController uploadController;

    /// <summary>
    /// Assigned once in the constructor and never replaced; it supplies groups, previews, file
    /// details and the data-provider client.
    /// </summary>
    private RemoteQueryService queryService;

    private Notifier notifier;

    private UploadServiceCommands uploadServiceCommands;

    /// <summary>
    /// Created in CreateClientServices. Every push to the client targets it, and ProcessRequest and
    /// CloseWindow fall back to it when the active session is not connected.
    /// </summary>
    private IServerSession mainSession;

    /// <summary>
    /// Looked up by name in CallCommand and used to build the upload layout in
    /// GetUploadComponentInfo.
    /// </summary>
    protected readonly LayoutBuilder commandRegistry;

    /// <summary>
    /// Raised only after both validation stages pass and LoadFiles returns; a validation failure
    /// returns early without raising it.
    /// </summary>
    public event EventHandler ExportAndUploadFinished;

    protected abstract IServerSession CreateUploadClientServiceContext();

    protected UploadCoordinator(IUploadDataProvider dataProvider)
    {
        // The query service is stored first, so the guard on the next lines checks the stored
        // value rather than the constructor argument.
        SetQueryService(new RemoteQueryService(dataProvider));
        commandRegistry = new LayoutBuilder();
        ArgumentGuard.RequireNotNull(GetQueryService(), StringResolver.Resolve(539578178), StringResolver.Resolve(539578030));
    }

    public ValidationReport GetValidationReport()
    {
        return validationReport;
    }

    private void SetValidationReport(ValidationReport validationReport)
    {
        this.validationReport = validationReport;
    }

    public UploadController GetUploadController()
    {
        return uploadController;
    }

    internal void SetUploadController(UploadController uploadController)
    {
        this.uploadController = uploadController;
    }

    public RemoteQueryService GetQueryService()
    {
        return queryService;
    }

    private void SetQueryService(RemoteQueryService queryService)
    {
        this.queryService = queryService;
    }

    public Notifier GetNotifier()
    {
        return notifier;
    }

    private void SetNotifier(Notifier notifier)
    {
        this.notifier = notifier;
    }

    protected override void InitNewActionContext()
    {
        // Each new action context starts from a blank controller, discarding the previous file
        // cache and source.
        ResetUploadController();
    }

    /// <summary>
    /// Runs the action against the UploadClientService of the given session through the plugin
    /// context; the session choice is left to each caller.
    /// </summary>
    private void UseUploadService(Action<UploadClientService> action, IServerSession session)
    {
        GetContext().UseService(session, action);
    }

    private void UseBaseService(Action<BaseClientService> action, IServerSession session)
    {
        GetContext().UseService(session, action);
    }

    /// <summary>
    /// Factory used by CanExecute, RefreshSelection and ResetUploadController; override it to
    /// supply a derived controller.
    /// </summary>
    protected virtual UploadController CreateUploadController()
    {
        return new UploadController();
    }

    /// <summary>
    /// Matches the requested GUIDs against the current file cache, validates the matches, applies
    /// the export settings and loads the files. The finished event is raised only when every step
    /// passes.
    /// </summary>
    internal void ExportAndUpload(List<string> fileGuids, PluginWeb_UploadExportSettings exportSettings)
    {
        FileLogger.Debug(string.Format(StringResolver.Resolve(539578074), fileGuids.Count), null);
        // The count check that follows compares requested GUIDs with matched files. Duplicates
        // make them differ: a request of ["a","a"] against a cache holding one file "a" yields 1
        // match for 2 GUIDs and is reported as missing.
        List<PluginWeb_File> files = GetUploadController().FileCache.Where(file => fileGuids.Contains(file.NativeFileGuid)).ToList();
        if (fileGuids.Count != files.Count)
        {
            ReportMissingFiles(fileGuids, files);
            return;
        }

        if (!ValidateFiles(files))
        {
            return;
        }

        // Settings are handled before LoadFiles so the controller loads with them already applied;
        // their log message is passed along.
        exportSettings.HandleSettings();
        GetUploadController().LoadFiles(files, exportSettings.LogMessage);
        ExportAndUploadFinished?.Invoke(this, EventArgs.Empty);
    }

    private void ReportMissingFiles(List<string> fileGuids, List<PluginWeb_File> files)
    {
        FileLogger.Error(string.Format(StringResolver.Resolve(539577894), fileGuids?.Count, files?.Count), null);
        // The false flag and empty file name mark a result that is not tied to a single file,
        // unlike the per-file results sent from ValidateFiles.
        SendExportResult(ExportResult.Create(ExportStatus.FAILED, ErrorCatalog.ExportFailed, false, string.Empty));
    }

    /// <summary>
    /// Casts whatever client the query service holds; a T that does not match that client throws
    /// InvalidCastException.
    /// </summary>
    protected T GetClient<T>() where T : IUploadDataProvider
    {
        return (T)GetQueryService().GetClient();
    }

    /// <summary>
    /// Final validation stage, reached only after the file and component checks pass; the default
    /// accepts everything.
    /// </summary>
    protected virtual bool ValidateFilesForUpload(List<PluginWeb_File> files)
    {
        return true;
    }

    /// <summary>
    /// Validates in three stages: each file on its own, then every component that matches a
    /// selected file against the scene's levels, then the subclass hook. Each failing stage sends
    /// its failures to the client and returns false.
    /// </summary>
    protected bool ValidateFiles(List<PluginWeb_File> files)
    {
        // A null or empty list fails at once with a no-files message, before any validator runs.
        if (files == null || files.Count <= 0)
        {
            SendExportResult(ExportResult.Create(ExportStatus.FAILED, ErrorCatalog.NoFilesSelected, false, string.Empty));
            return false;
        }

        List<FluentValidationResult> fileResults = ValidationExtensions2.ValidateEach(new ExportFileValidator(this), files);
        if (ValidationExtensions2.AnyInvalid(fileResults))
        {
            // ExportFailed goes first so the combined message sent below opens with it, followed
            // by the collected failures.
            List<ErrorCatalog.DocumentRef> messages = new List<ErrorCatalog.DocumentRef>();
            messages.Add(ErrorCatalog.ExportFailed);
            foreach (FluentValidationResult result in fileResults)
            {
                // Declared per result rather than per failure, so once a failure fills it, later
                // failures of the same result keep the value unless ExtractMatch changes it.
                string fileName = null;
                foreach (var failure in result.Errors)
                {
                    // ExtractMatch gives the message text and may fill fileName. A failure with a
                    // file name is sent at once as a per-file result, while one without a name is
                    // added to the combined message unless IsAffirmative accepts its text.
                    ErrorCatalog.Message2 message = new ErrorCatalog.Message2(AppUtilities.ExtractMatch(failure.ErrorMessage, ref fileName), Array.Empty<object>());
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        SendExportResult(ExportResult.Create(ExportStatus.FAILED, message, true, fileName));
                    }
                    else if (!ValidationReporter.IsAffirmative(message.GetMessage()))
                    {
                        messages.Add(message);
                    }
                }
            }

            SendExportResult(ExportResult.Create(ExportStatus.FAILED, ErrorCatalog.Combine(messages), false, string.Empty));
            return false;
        }

        // The scene comes from the project and folder of the current source. If it or its layers
        // are missing, the level list stays empty and the selectors get no levels.
        SceneData scene = GetUiState().GetDrawingService().GetSceneData(GetUploadController().Source.ProjectId, GetUploadController().Source.FolderId);
        List<ProjectSheetInfo> levels = new List<ProjectSheetInfo>();
        if (scene?.GetLayers() != null)
        {
            // Only levels with an elevation value are passed to the component selectors.
            levels = scene.GetLayers().Where(level => level.Elevation.HasValue).ToList();
        }

        ItemSelectors selectors = new ItemSelectors(levels);
        // Only components that FileUtilities matches to one of the selected files are validated,
        // so components unrelated to this export cannot block it.
        List<ComponentModel2> components = GetUploadController().Groups
            .Where(component => FileUtilities.HasMatchingFile(component, GetUploadController(), GetValidationReport(), files))
            .ToList();
        List<FluentValidationResult> componentResults = ValidationExtensions2.ValidateEach(selectors, components);
        if (ValidationExtensions2.AnyInvalid(componentResults))
        {
            List<ErrorCatalog.DocumentRef> messages = new List<ErrorCatalog.DocumentRef>();
            // LayerValidationFailed heads the list; each failure message is added after it
            // unchanged, with no file-name extraction.
            messages.Add(ErrorCatalog.LayerValidationFailed);
            foreach (FluentValidationResult result in componentResults)
            {
                foreach (var failure in result.Errors)
                {
                    messages.Add(new ErrorCatalog.Message2(failure.ErrorMessage, Array.Empty<object>()));
                }
            }

            SendExportResult(ExportResult.Create(ExportStatus.FAILED, ErrorCatalog.Combine(messages), false, string.Empty));
            return false;
        }

        return ValidateFilesForUpload(files);
    }

    /// <summary>
    /// Looks up the file by GUID. A missing file or kind None gives an empty preview, and an
    /// unknown kind throws with the kind and GUID in the message.
    /// </summary>
    public PluginWeb_FilePreview GetFilePreview(string fileGuid)
    {
        PluginWeb_File file = GetUploadController().FindFileByGuid(fileGuid);
        PluginWeb_FilePreview preview = new PluginWeb_FilePreview();
        if (file == null)
        {
            return preview;
        }

        switch (file.FileAssetType)
        {
            case DocumentKind.View:
            case DocumentKind.Drawing:
                // View and Drawing files share the drawing preview, which asks the query service
                // for preview data.
                return CreateDrawingPreview(file);
            case DocumentKind.Model:
            case DocumentKind.IFC:
                return CreateModelPreview(file);
            case DocumentKind.None:
                return preview;
            default:
                throw new ArgumentOutOfRangeException(string.Format(StringResolver.Resolve(539577954), file.FileAssetType, fileGuid));
        }
    }

    /// <summary>
    /// Same dispatch by file kind as GetFilePreview, but returns labelled info rows; a missing file
    /// or kind None gives an empty list.
    /// </summary>
    public List<KeyValueStringString> GetFileInfo(string fileGuid)
    {
        FileLogger.Trace(StringResolver.Resolve(539577777) + fileGuid, null);
        PluginWeb_File file = GetUploadController().FindFileByGuid(fileGuid);
        if (file == null)
        {
            return new List<KeyValueStringString>();
        }

        FileLogger.Trace(StringResolver.Resolve(539577749) + file.FileName, null);
        switch (file.FileAssetType)
        {
            case DocumentKind.View:
            case DocumentKind.Drawing:
                return GetDrawingInfo(file);
            case DocumentKind.Model:
            case DocumentKind.IFC:
                return GetModelInfo(file);
            case DocumentKind.None:
                return new List<KeyValueStringString>();
            default:
                throw new ArgumentOutOfRangeException(string.Format(StringResolver.Resolve(539577954), file.FileAssetType, fileGuid));
        }
    }

    /// <summary>
    /// Creates T through a parameterless constructor, which may be non-public because of the true
    /// flag. It marks the model loaded only when files are loaded and the host, CAD settings,
    /// display options and upload validation all pass. Every failure returns the model with
    /// IsLoaded false rather than null.
    /// </summary>
    internal T CreateDataModel<T>(out ErrorCatalog.Message2 error) where T : ProjectDataModel
    {
        T model = (T)Activator.CreateInstance(typeof(T), true);
        // The error starts empty and is replaced only when the upload validator fails; the earlier
        // failures leave it empty.
        error = new ErrorCatalog.Message2(string.Empty, Array.Empty<object>());
        // FilesLoaded alone is not enough: a loaded but empty file list also returns an unloaded
        // model, without logging.
        bool hasFiles = GetUploadController().FilesLoaded && GetUploadController().Files.Count > 0;
        model.SetIsLoaded(hasFiles);
        if (!hasFiles)
        {
            return model;
        }

        if (CurrentHost() == null)
        {
            FileLogger.Fatal(StringResolver.Resolve(539577731), null);
            model.SetIsLoaded(false);
            return model;
        }

        BoxCADSettings cadSettings = null;
        // CAD settings are fetched and validated only when BoxCad is enabled; otherwise
        // cadSettings stays null and is passed on as null.
        if (GetViewState().IsBoxCadEnabled())
        {
            // Admin projects fetch settings with no folder; other projects scope them to the
            // source folder.
            if (SessionManager.IsAdminProject())
            {
                cadSettings = CurrentHost().GetPluginHost().GetBoxCadClient().GetCadSettings(GetViewState().ProjectId, null);
            }
            else
            {
                cadSettings = CurrentHost().GetPluginHost().GetBoxCadClient().GetCadSettings(GetViewState().ProjectId, GetUploadController().Source.FolderId);
            }

            // A missing company id falls back to 0 for the settings validator.
            EntityId companyId = GetViewState().CompanyId ?? (EntityId)0L;
            if (!new BoxCadSettingsValidator(companyId).Validate(cadSettings).IsValid)
            {
                FileLogger.Fatal(StringResolver.Resolve(539577640), null);
                model.SetIsLoaded(false);
                return model;
            }
        }

        DisplayOptions displayOptions = CurrentHost()?.GetPluginHost().GetDrawingService().GetDisplayOptions(GetUploadController().Source.ProjectId, GetUploadController().Source.FolderId);
        if (displayOptions == null)
        {
            FileLogger.Fatal(StringResolver.Resolve(539577708), null);
            model.SetIsLoaded(false);
            return model;
        }

        // The validator runs on the whole controller, and its formatted result becomes the error
        // returned to the caller.
        FluentValidationResult uploadValidation = new FileUploadValidator().Validate(GetUploadController());
        if (!uploadValidation.IsValid)
        {
            FileLogger.Fatal(StringResolver.Resolve(539577512), null);
            error = new ErrorCatalog.Message2(ValidationReporter.FormatResult(uploadValidation), Array.Empty<object>());
            if (!error.IsEmpty())
            {
                FileLogger.Error(error.GetMessage(), null);
            }

            model.SetIsLoaded(false);
            return model;
        }

        // Reached only when every check passed; the model fills itself from the controller, host,
        // report and the options fetched above.
        model.LoadFromRequest(GetUploadController(), CurrentHost(), GetValidationReport(), displayOptions, cadSettings);
        return model;
    }

    protected override void OnExportCompleted(ExportEventArgs args)
    {
        base.OnExportCompleted(args);
    }

    /// <summary>
    /// Sealed so subclasses cannot reorder it: mainSession is set here from the subclass context
    /// before the command list is built, and uploadServiceCommands is created here for
    /// RegisterCommands to reuse.
    /// </summary>
    protected sealed override CommitPayload CreateClientServices()
    {
        CommitPayload payload = default(CommitPayload);
        mainSession = CreateUploadClientServiceContext();
        payload.Project = mainSession;
        List<PluginCommands> clientServices = new List<PluginCommands>();

        WebViewSharedCommands sharedCommands = new WebViewSharedCommands();
        sharedCommands.WebViewSharedCommandsBehaviour = new WebViewBehaviour();
        clientServices.Add(sharedCommands);

        clientServices.Add(new SessionCommands());

        uploadServiceCommands = new UploadServiceCommands(this);
        clientServices.Add(uploadServiceCommands);

        payload.Rooms = clientServices;
        return payload;
    }

    protected override void OnInitialized()
    {
        // The notifier forwards each message into ProcessRequest, so notifications follow the same
        // session choice.
        SetNotifier(new Notifier((message, kind, severity) => ProcessRequest(message, kind, severity)));
    }

    /// <summary>
    /// Looks up a registered button by name and binds it to the given GUIDs. An unknown name only
    /// logs, while an exception from binding shows an OK message and logs; both return false.
    /// </summary>
    public bool CallCommand(string commandName, List<string> guids)
    {
        ICustomButtonProvider command = commandRegistry.GetButton(commandName);
        if (command == null)
        {
            FileLogger.Error(StringResolver.Resolve(539577592) + commandName + StringResolver.Resolve(539577544), null);
            return false;
        }

        try
        {
            command.BindButton(this, guids);
            return true;
        }
        catch (Exception e)
        {
            ShowOkMessage(ErrorCatalog.UploadCommandFailedTitle.ToLocalizedString(), ErrorCatalog.UploadCommandFailed.ToLocalizedString());
            FileLogger.Error(StringResolver.Resolve(539577361) + commandName, e);
            return false;
        }
    }

    /// <summary>
    /// The click action is empty, so the button only closes the message box.
    /// </summary>
    private static MessageBoxCommands.MessageBoxButtonDefinition CreateOkButton()
    {
        return new MessageBoxCommands.MessageBoxButtonDefinition
        {
            ButtonKind = MessageBoxCommands.MessageBoxButtons2.Ok,
            ButtonLabel = Localizer.Translate(StringResolver.Resolve(539597087)),
            ClickAction = delegate { }
        };
    }

    private static void ShowOkMessage(string title, string content)
    {
        MessageBoxCommands.MessageBoxButtonDefinition okButton = CreateOkButton();
        StoreGateway.ShowMessage(title, content, MessageBoxCommands.MessageBoxButtons.Ok, delegate { }, new[] { okButton });
    }

    private void ResetUploadController()
    {
        SetUploadController(CreateUploadController());
    }

    /// <summary>
    /// Gives the controller's source an upload session id if it has none, then loads files from it.
    /// The three client-specific failures each log and show their own connection message, and
    /// anything else shows the unknown-error message; every failure returns false instead of
    /// throwing.
    /// </summary>
    internal bool LoadUploadController(UploadController controller)
    {
        try
        {
            ContentNode target = controller.Source;
            string sessionId = controller.Source.UploadSessionId;
            if (sessionId == null)
            {
                // A new GUID is made only when the id is null, so reloading a source keeps its
                // existing session id.
                sessionId = Guid.NewGuid().ToString();
            }

            target.UploadSessionId = sessionId;

            ContentNode source = controller.Source;
            ArgumentGuard.RequireNotNull(source, StringResolver.Resolve(539577433), StringResolver.Resolve(539577417));
            // Loading reads the current validation report, so CanExecute sets the report before
            // this runs.
            LoadSource(controller, source, GetValidationReport());
            return true;
        }
        catch (XmlApiClientBase.CancelError e)
        {
            FileLogger.Error(ErrorCatalog.UnexpectedServerResponse.GetMessage(), e);
            ShowOkMessage(ErrorCatalog.ConnectionErrorTitle.ToLocalizedString(), ErrorCatalog.UnexpectedServerResponse.GetMessage());
            return false;
        }
        catch (XmlApiClientBase.NetworkFault e)
        {
            FileLogger.Error(ErrorCatalog.ServerTimeout.GetMessage(), e);
            ShowOkMessage(ErrorCatalog.ConnectionErrorTitle.ToLocalizedString(), ErrorCatalog.ServerTimeout.GetMessage());
            return false;
        }
        catch (XmlApiClientBase.ValidationException2 e)
        {
            FileLogger.Error(ErrorCatalog.ServerRequestFailed.GetMessage(), e);
            ShowOkMessage(ErrorCatalog.ConnectionErrorTitle.ToLocalizedString(), ErrorCatalog.ServerRequestFailed.GetMessage());
            return false;
        }
        catch (Exception e)
        {
            FileLogger.Error(StringResolver.Resolve(539564369), e);
            ShowOkMessage(ErrorCatalog.ConnectionErrorTitle.ToLocalizedString(), ErrorCatalog.UnknownError.GetMessage());
            return false;
        }
    }

    /// <summary>
    /// Refreshes groups and files from the query service, builds upload candidates and the layout,
    /// then applies items and collects the result. The order matters: the layout is built from the
    /// candidates and applied before ApplyItems. Any failure shows an error overlay and returns
    /// null.
    /// </summary>
    internal PluginWeb_UploadComponentInfo GetUploadComponentInfo()
    {
        FileLogger.Debug(StringResolver.Resolve(539575171), null);
        PluginWeb_UploadComponentInfo componentInfo = new PluginWeb_UploadComponentInfo();
        try
        {
            GetUploadController().SetGroups(GetQueryService().GetGroups());
            FileLogger.Debug(string.Format(StringResolver.Resolve(539575254), GetUploadController().Groups.Count), null);
            AppUtilities.TimeAndLog(() => GetUploadController().ReloadFiles(GetValidationReport(), GetUploadController().Source, GetUploadController().GetUploadData()), StringResolver.Resolve(539575096));

            FileLogger.Debug(StringResolver.Resolve(539575070), null);
            ItemListHolder itemHolder = CreatePluginRegistry();
            List<FileUploadHandler> handlers = GetUploadController().BuildCandidates(itemHolder, GetUploadController().GetUploadData(), GetQueryService());
            // Preview selection is disabled before the layout is built and applied.
            GetUploadController().DisablePreviewSelection();
            PluginWeb_UploadLayout layout = commandRegistry.Build(this, handlers);
            GetUploadController().ApplyUploadLayout(layout);
            // Folders are attached to the controller only in restricted sessions.
            if (SessionManager.IsRestricted())
            {
                GetUploadController().SetFolders(GetFolders());
            }

            FileLogger.Debug(StringResolver.Resolve(539575042), null);
            AppUtilities.TimeAndLog(() => GetUploadController().ApplyItems(this, handlers), StringResolver.Resolve(539575130));
            componentInfo.Layout = layout;
            // The client receives the live file cache list and excluded names of the controller,
            // not copies made here.
            componentInfo.UploadFiles = GetUploadController().FileCache;
            componentInfo.LastUploadedFiles = GetUploadController().ExcludedNames;
            FileLogger.Debug(StringResolver.Resolve(539574970), null);
            return componentInfo;
        }
        catch (XmlApiClientBase.CancelError e)
        {
            FileLogger.Error(ErrorCatalog.UnexpectedServerResponse.GetMessage(), e);
            ShowErrorOverlay(new PluginWeb_ErrorOverlayParams(ErrorCatalog.UnexpectedServerResponse.GetMessage(), StringResolver.Resolve(539574928), false));
            return null;
        }
        catch (XmlApiClientBase.NetworkFault e)
        {
            FileLogger.Error(ErrorCatalog.ServerTimeout.GetMessage(), e);
            ShowErrorOverlay(new PluginWeb_ErrorOverlayParams(ErrorCatalog.ServerTimeout.GetMessage(), StringResolver.Resolve(539574928), false));
            return null;
        }
        catch (XmlApiClientBase.ValidationException2 e)
        {
            FileLogger.Error(ErrorCatalog.ServerRequestFailed.GetMessage(), e);
            ShowErrorOverlay(new PluginWeb_ErrorOverlayParams(ErrorCatalog.ServerRequestFailed.GetMessage(), StringResolver.Resolve(539574928), false));
            return null;
        }
        catch (Exception e)
        {
            FileLogger.Error(StringResolver.Resolve(539564369), e);
            ShowErrorOverlay(new PluginWeb_ErrorOverlayParams(StringResolver.Resolve(539575022), StringResolver.Resolve(539574928), false));
            return null;
        }
    }

    /// <summary>
    /// Non-admin projects skip mapping and mark items loaded at once. Admin projects run the local
    /// mapping task only when it reports it can run; otherwise ItemsLoaded keeps whatever value it
    /// had.
    /// </summary>
    private void MapLocalFiles(UploadController controller)
    {
        if (!SessionManager.IsAdminProject())
        {
            controller.ItemsLoaded = true;
            return;
        }

        LocalFileMappingUploadTask mappingTask = new LocalFileMappingUploadTask(this, controller, new LocalFileMapper());
        if (mappingTask.CanRun())
        {
            mappingTask.Run();
        }
    }

    /// <summary>
    /// Admin projects load from drawings with an export service chosen for the project type; all
    /// others load from the current selection described by the source.
    /// </summary>
    private void LoadSource(UploadController controller, ContentNode source, ValidationReport report)
    {
        if (SessionManager.IsAdminProject())
        {
            IExportService exportService = CreateExportService();
            controller.LoadFromDrawings(SessionManager.GetOrCreatePluginHost().GetDrawingService(), exportService, source.DocumentId, source.ProjectId, report);
            return;
        }

        controller.LoadSelection(SessionManager.GetOrCreatePluginHost().GetDrawingService(), source, report);
    }

    /// <summary>
    /// Offline projects get a BoxCad-backed service, site projects an FM-backed one, and other
    /// project types get null.
    /// </summary>
    public IExportService CreateExportService()
    {
        if (SessionManager.IsOfflineProject())
        {
            return new PlaceholderRenderer(SessionManager.GetOrCreatePluginHost().GetBoxCadClient());
        }

        if (SessionManager.IsSiteProject())
        {
            return new FmUploadController(SessionManager.GetOrCreatePluginHost().GetFmClient());
        }

        return null;
    }

    protected virtual PluginRegistry CreatePluginRegistry()
    {
        return new PluginRegistry(SessionManager.IsOfflineProject());
    }

    /// <summary>
    /// Uses the active session when it is connected and falls back to mainSession otherwise.
    /// </summary>
    protected override void ProcessRequest(string message, Notifier.NotificationKind kind, int severity)
    {
        IServerSession session = GetContext().GetActiveSession();
        if (!GetContext().IsConnected(session))
        {
            session = mainSession;
        }

        UseUploadService(service => service.SendMessage(message, kind, severity), session);
    }

    /// <summary>
    /// Export results always go to mainSession, whatever session is active.
    /// </summary>
    public void SendExportResult(ExportResult result)
    {
        PluginWeb_ExportResult exportResult = new PluginWeb_ExportResult(result);
        UseUploadService(service => service.ExportProcessingInfoUI(exportResult), mainSession);
    }

    public void UpdateAllFiles()
    {
        UpdateFiles(GetUploadController().FileCache);
    }

    public void UpdateFiles(List<PluginWeb_File> files)
    {
        UseUploadService(service => service.UpdateAngularWebFiles(files), mainSession);
    }

    public void AddWarningForFile(string fileName, string path, string warning)
    {
        UseUploadService(service => service.AddWarningMsgForFile(fileName, path, warning), mainSession);
    }

    public void AddErrorForFile(string fileName, string path, string error)
    {
        UseUploadService(service => service.AddErrorMsgForFile(fileName, path, error), mainSession);
    }

    public void ShowErrorOverlay(PluginWeb_ErrorOverlayParams overlayParams)
    {
        UseUploadService(service => service.SendErrorOverlayParameters(overlayParams), mainSession);
    }

    /// <summary>
    /// Decides whether the upload can start and prepares everything it needs. It asks for a project
    /// if none is selected, then requires Upload module access. It then needs a non-zero project
    /// id, a report with components, a source from the pre-upload check and a successful
    /// preparation. Only then does the new controller become current.
    /// </summary>
    public override bool CanExecute()
    {
        ArgumentGuard.RequireNotNull(CurrentHost(), StringResolver.Resolve(539574987), StringResolver.Resolve(539574838));
        if (!GetHost().HasCurrentProject())
        {
            // The project check is repeated below because this request may or may not lead to a
            // project being selected.
            SessionPlugin.RequestProjectSelection(GetContext());
        }

        if (GetHost().HasCurrentProject() && SessionManager.CheckCadModuleAccess(CADModulesEnum.Upload, true))
        {
            if (GetHost().GetCurrentProject().Id == 0)
            {
                FileLogger.Error(string.Format(StringResolver.Resolve(539574898), GetHost().GetCurrentProject()), null);
                StoreGateway.ShowDefaultMessage();
                return false;
            }

            UploadController controller = CreateUploadController();
            // The report is stored before the component check and before preparation, because
            // LoadUploadController, ApplyUploadData and the later calls read it from the field.
            SetValidationReport(ValidationReport.Create(GetQueryService()));
            if (GetValidationReport().Components().Count == 0)
            {
                ShowOkMessage(ErrorCatalog.ExportFailed.ToLocalizedString(), ErrorCatalog.NoComponentsAvailable.ToLocalizedString());
                return false;
            }

            // The check runs with confirmation, so a resumable upload may be resumed instead of
            // opening a new session. If no source ends up on the controller, the action stops
            // quietly.
            RunPreUploadCheck(controller, true);
            if (controller.Source == null)
            {
                return false;
            }

            if (!PrepareUploadController(controller))
            {
                FileLogger.Error(StringResolver.Resolve(539574664), null);
                return false;
            }

            // The controller becomes current only after full preparation, so a failure leaves the
            // previous controller in place.
            SetUploadController(controller);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs the steps in order: load from source, map local files, require ItemsLoaded, apply
    /// BoxCad upload data for offline projects, then refresh from the server. The first failing
    /// step returns false; an unexpected exception logs, shows the default message and returns
    /// false.
    /// </summary>
    private bool PrepareUploadController(UploadController controller)
    {
        try
        {
            if (!LoadUploadController(controller))
            {
                return false;
            }

            MapLocalFiles(controller);
            if (!controller.ItemsLoaded)
            {
                FileLogger.Info(StringResolver.Resolve(539574735), null);
                return false;
            }

            if (SessionManager.IsOfflineProject())
            {
                XmlValueValidator uploadData = SessionManager.GetOrCreatePluginHost().GetBoxCadClient();
                if (!controller.ApplyUploadData(uploadData, controller.Source, GetValidationReport()))
                {
                    return false;
                }
            }

            if (!controller.RefreshFromServer())
            {
                return false;
            }
        }
        catch (Exception e)
        {
            FileLogger.Error(StringResolver.Resolve(539574559), e);
            StoreGateway.ShowDefaultMessage();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Adds the commands created in CreateClientServices, so it relies on that method having run
    /// first.
    /// </summary>
    public override void RegisterCommands(ref List<PluginCommands> commands)
    {
        base.RegisterCommands(ref commands);
        commands.Add(uploadServiceCommands);
    }

    /// <summary>
    /// Opens the upload session window for site or other projects through the matching building
    /// service. With showConfirmation true, a successful TryResumeUpload skips opening a new
    /// session; with false a new session is always registered and added.
    /// </summary>
    private void RunPreUploadCheck(UploadController controller, bool showConfirmation)
    {
        ActionRunner.Run(() =>
        {
            if (SessionManager.IsSiteProject())
            {
                IFmBuildingService fmBuildingService = new IFmBuildingService(this, controller);
                if (!showConfirmation || !fmBuildingService.TryResumeUpload())
                {
                    ViewSettings settings = fmBuildingService.GetRevisionInfo();
                    // Revision info must be present before a session is registered from it.
                    ArgumentGuard.RequireNotNull(settings, StringResolver.Resolve(539578158), string.Empty);
                    IServerSession session = GetContext().RegisterCommands(settings);
                    GetContext().AddSession(session);
                }
            }
            else
            {
                IBuildingService buildingService = new IBuildingService(this, controller);
                if (!showConfirmation || !buildingService.TryResumeUpload())
                {
                    ViewSettings settings = buildingService.GetRevisionInfo();
                    ArgumentGuard.RequireNotNull(settings, StringResolver.Resolve(539578158), string.Empty);
                    IServerSession session = GetContext().RegisterCommands(settings);
                    GetContext().AddSession(session);
                }
            }
        }, null);
    }

    /// <summary>
    /// Same session choice as ProcessRequest: the active session if it is connected, otherwise
    /// mainSession.
    /// </summary>
    public void CloseWindow()
    {
        IServerSession session = GetContext().GetActiveSession();
        if (!GetContext().IsConnected(session))
        {
            session = mainSession;
        }

        UseBaseService(service => service.ConfirmWindowClose(), session);
    }

    /// <summary>
    /// Builds a candidate controller for the current selection without offering to resume. It
    /// returns when there is no source or when the document and folder match the current source. A
    /// different selection replaces the current controller and reloads the page, and when nothing
    /// is current yet it starts the plugin through OnPrepare.
    /// </summary>
    public void RefreshSelection(List<string> fileGuids)
    {
        UploadController controller = CreateUploadController();
        RunPreUploadCheck(controller, false);
        if (controller.Source == null)
        {
            return;
        }

        if (GetUploadController().Source != null)
        {
            // Both the document id and the folder id must match for the selection to count as
            // unchanged; a change in either one triggers the reload.
            if (GetUploadController().Source.DocumentId == controller.Source?.DocumentId
                && GetUploadController().Source.FolderId == controller.Source?.FolderId)
            {
                return;
            }

            // Re-initializes the candidate with its own source, label and warning flag before
            // preparing it.
            controller.Initialize(controller.Source, controller.GetLabel(), controller.ShowWarnings);
            if (!PrepareUploadController(controller))
            {
                FileLogger.Error(StringResolver.Resolve(539574664), null);
                return;
            }

            SetUploadController(controller);
            UseUploadService(service => service.ReloadPage(), mainSession);
            return;
        }

        OnPrepare();
    }

    /// <summary>
    /// Opens an IFC upload session, then returns the endpoint of the current controller's service,
    /// not one taken from the new session.
    /// </summary>
    internal string OpenIfcUpload()
    {
        ActionRunner.Run(() =>
        {
            IfcUploadHandler ifcUploadHandler = new IfcUploadHandler(this);
            ViewSettings settings = ifcUploadHandler.GetRevisionInfo();
            IServerSession session = GetContext().RegisterCommands(settings);
            GetContext().AddSession(session);
        }, null);
        return GetUploadController().Service.GetEndpoint();
    }

    /// <summary>
    /// Fetches every BoxCad folder and turns them into a tree; folders with a null ParentID become
    /// the roots.
    /// </summary>
    public List<PluginWeb_Folder> GetFolders()
    {
        SessionManager host = CurrentHost();
        ArgumentGuard.RequireNotNull(host, StringResolver.Resolve(539574987), StringResolver.Resolve(539574636));
        List<BoxCADFolder> folders = host.GetPluginHost().GetBoxCadClient().GetFolders();
        return BuildFolderTree(folders.ToLookup<BoxCADFolder, EntityId?>(folder => folder.ParentID), null);
    }

    public void SetUseNewUpload(bool useNewUpload)
    {
        UserConfig.SetProperty(config => config.UseNewUpload, useNewUpload);
    }

    /// <summary>
    /// Recursive: a parent id missing from the lookup yields an empty sequence, which ends the
    /// recursion. The parent links must form a tree for it to finish.
    /// </summary>
    private List<PluginWeb_Folder> BuildFolderTree(ILookup<EntityId?, BoxCADFolder> foldersByParent, EntityId? parentId)
    {
        List<PluginWeb_Folder> folders = new List<PluginWeb_Folder>();
        foreach (BoxCADFolder boxFolder in foldersByParent[parentId])
        {
            PluginWeb_Folder folder = PluginWeb_Folder.CreatePluginFolderFromBoxFolder(boxFolder);
            folder.Children = BuildFolderTree(foldersByParent, boxFolder.ID);
            folders.Add(folder);
        }

        return folders;
    }

    /// <summary>
    /// Wraps the single GUID in a list so one-file edits follow the same path as bulk edits.
    /// </summary>
    public bool SetPropertyValue(string fileGuid, EntityId propertyId, object value, bool skipClientUpdate)
    {
        List<string> fileGuids = new List<string>();
        fileGuids.Add(fileGuid);
        return SetPropertyValues(fileGuids, propertyId, value, skipClientUpdate);
    }

    /// <summary>
    /// Applies a value to the cached files whose GUIDs were requested, through the handler
    /// registered for the property. Unknown GUIDs and a missing handler are only logged. For
    /// example, 3 GUIDs with 2 found and 1 accepted logs a warning, pushes 1 file and returns true.
    /// </summary>
    public bool SetPropertyValues(List<string> fileGuids, EntityId propertyId, object value, bool skipClientUpdate)
    {
        List<PluginWeb_File> files = GetUploadController().FileCache.Where(file => fileGuids.Contains(file.NativeFileGuid)).ToList();
        if (files.Count != fileGuids.Count)
        {
            FileLogger.Warn(string.Format(StringResolver.Resolve(539574599), propertyId, string.Join(StringResolver.Resolve(539574497), fileGuids)), null);
        }

        // Only files whose TryApplyValue succeeded are collected here; the change hook runs for
        // each accepted file.
        List<PluginWeb_File> acceptedFiles = new List<PluginWeb_File>(fileGuids.Count);
        FileUploadHandler handler = GetUploadController().FindCandidate(candidate => (long)candidate.PropertyDefinition() == (long)propertyId);
        if (handler != null)
        {
            files.ForEach(file =>
            {
                string reason = string.Empty;
                if (handler.TryApplyValue(this, file, value, ref reason))
                {
                    OnPropertyValueApplied(file, propertyId, value);
                    acceptedFiles.Add(file);
                    return;
                }

                FileLogger.Debug(string.Format(StringResolver.Resolve(539578130), handler.GetName(), file.NativeCadName, value, reason), null);
            });

            // The handler's check on the accepted files only logs when it fails; it neither undoes
            // changes nor changes the return value.
            if (!handler.ValidateFiles(this, acceptedFiles))
            {
                FileLogger.Debug(string.Format(StringResolver.Resolve(539574489), handler.GetName(), files.Select(file => file.NativeCadName).ToList()), null);
            }
        }
        else
        {
            FileLogger.Warn(string.Format(StringResolver.Resolve(539574300), propertyId, value), null);
        }

        // The client is updated only when at least one file accepted the value and the caller did
        // not ask to skip the update.
        bool anyAccepted = acceptedFiles.Count > 0;
        if (anyAccepted && !skipClientUpdate)
        {
            FileLogger.Info(string.Format(StringResolver.Resolve(539574337), propertyId, string.Join(StringResolver.Resolve(539574497), acceptedFiles.Select(file => file.NativeCadName)), value), null);
            UpdateFiles(acceptedFiles);
        }

        return anyAccepted;
    }

    /// <summary>
    /// Returns null for null input and when the BoxCad client throws, so callers cannot tell these
    /// cases from a null result of the client.
    /// </summary>
    public ValidationResult ValidateFileNames(List<ValidateFileNameData> fileNames)
    {
        if (fileNames == null)
        {
            return null;
        }

        try
        {
            return GetHost().GetPluginHost().GetBoxCadClient().ValidateFileNames(fileNames);
        }
        catch (Exception e)
        {
            FileLogger.Error(StringResolver.Resolve(539576315), e);
            return null;
        }
    }

    /// <summary>
    /// Works out visibility from the handler and pushes it only when it differs from the column's
    /// current state. A missing handler or column ends in the warning at the bottom.
    /// </summary>
    public void UpdateColumnVisibility(EntityId propertyId)
    {
        FileUploadHandler handler = GetUploadController().FindCandidate(candidate => (long)candidate.PropertyDefinition() == (long)propertyId);
        if (handler != null)
        {
            PluginWeb_CustomColumn column = GetUploadController().GetUploadLayout().CustomColumns.Find(customColumn => (long)customColumn.PropertyDefinitionMasterId == (long)propertyId);
            if (column != null)
            {
                bool isVisible = handler.IsVisibleFor(this);
                if (column.IsVisible != isVisible)
                {
                    column.IsVisible = isVisible;
                    UseUploadService(service => service.UpdateColumnVisibility(propertyId, isVisible), mainSession);
                    return;
                }

                FileLogger.Debug(StringResolver.Resolve(539576127) + handler.GetName() + StringResolver.Resolve(539576083), null);
                return;
            }
        }

        FileLogger.Warn(string.Format(StringResolver.Resolve(539576168), propertyId, handler?.GetName()), null);
    }

    /// <summary>
    /// Sets visibility directly. A missing column or an unchanged state only logs. Showing the
    /// column of a hidden handler first applies that handler to every cached file and pushes the
    /// files, so the column appears with filled values.
    /// </summary>
    public void UpdateColumnVisibility(EntityId propertyId, bool isVisible)
    {
        PluginWeb_CustomColumn column = GetUploadController().GetUploadLayout().CustomColumns.Find(customColumn => (long)customColumn.PropertyDefinitionMasterId == (long)propertyId);
        if (column == null)
        {
            FileLogger.Debug(string.Format(StringResolver.Resolve(539575962), propertyId), null);
            return;
        }

        if (column.IsVisible == isVisible)
        {
            FileLogger.Debug(string.Format(StringResolver.Resolve(539576002), propertyId), null);
            return;
        }

        FileUploadHandler handler = GetUploadController().FindCandidate(candidate => (long)candidate.PropertyDefinition() == (long)propertyId);
        if (handler != null && handler.IsHidden() && isVisible)
        {
            handler.ApplyToFiles(this, GetUploadController().FileCache);
            UpdateFiles(GetUploadController().FileCache);
        }

        column.IsVisible = isVisible;
        UseUploadService(service => service.UpdateColumnVisibility(propertyId, isVisible), mainSession);
        FileLogger.Debug(string.Format(StringResolver.Resolve(539575914), propertyId, isVisible), null);
    }

    /// <summary>
    /// Recomputes IsEditable and the reason for each listed property on every cached file that has
    /// it. Properties without a handler are skipped. An empty list returns before any push;
    /// otherwise all files are pushed unless skipped, even if nothing changed.
    /// </summary>
    public void RefreshEditableState(List<EntityId> propertyIds, bool skipClientUpdate)
    {
        if (propertyIds.Count <= 0)
        {
            return;
        }

        foreach (EntityId propertyId in propertyIds)
        {
            FileUploadHandler handler = GetUploadController().FindCandidate(candidate => (long)candidate.PropertyDefinition() == (long)propertyId);
            if (handler == null)
            {
                continue;
            }

            foreach (PluginWeb_File file in GetUploadController().FileCache)
            {
                PluginWeb_Property property = file.GetPropertyIfExists(propertyId);
                if (property != null)
                {
                    string reason;
                    property.IsEditable = handler.IsEditableFor(this, file, out reason);
                    property.EditableReason = reason;
                }
            }
        }

        FileLogger.Debug(StringResolver.Resolve(539575739), null);
        if (!skipClientUpdate)
        {
            UpdateFiles(GetUploadController().FileCache);
        }
    }

    /// <summary>
    /// Only negative property ids are handled: ids [5, -3] process just -3. Each cached file that
    /// has the property is passed to the handler's OnFileUpdated, and the whole cache is then
    /// pushed unless skipped.
    /// </summary>
    public void RefreshPropertyValues(List<EntityId> propertyIds, bool skipClientUpdate)
    {
        foreach (EntityId propertyId in propertyIds)
        {
            if ((long)propertyId >= 0L)
            {
                continue;
            }

            FileUploadHandler handler = GetUploadController().FindCandidate(candidate => (long)candidate.PropertyDefinition() == (long)propertyId);
            if (handler == null)
            {
                FileLogger.Trace(string.Format(StringResolver.Resolve(539575689), propertyId), null);
                continue;
            }

            foreach (PluginWeb_File file in GetUploadController().FileCache)
            {
                PluginWeb_Property property = file.GetPropertyIfExists(propertyId);
                if (property == null)
                {
                    FileLogger.Trace(string.Format(StringResolver.Resolve(539575758), file.NativeFileGuid, propertyId), null);
                }
                else
                {
                    handler.OnFileUpdated(file, property);
                }
            }
        }

        FileLogger.Debug(StringResolver.Resolve(539575739), null);
        if (!skipClientUpdate)
        {
            UpdateFiles(GetUploadController().FileCache);
        }
    }

    /// <summary>
    /// Returns an empty string when the file or the handler is missing; otherwise the handler's
    /// display value for the file.
    /// </summary>
    public string GetPropertyDisplayValue(string fileGuid, EntityId propertyId)
    {
        PluginWeb_File file = GetUploadController().FindFileByGuid(fileGuid);
        if (file == null)
        {
            FileLogger.Trace(StringResolver.Resolve(539575587) + fileGuid, null);
            return string.Empty;
        }

        FileUploadHandler handler = GetUploadController().FindCandidate(candidate => (long)candidate.PropertyDefinition() == (long)propertyId);
        if (handler == null)
        {
            FileLogger.Trace(string.Format(StringResolver.Resolve(539575758), fileGuid, propertyId), null);
            return string.Empty;
        }

        return handler.GetDisplayValue(file);
    }

    /// <summary>
    /// One entry per property on the file. It uses the handler's display value when one is
    /// registered and the stored text otherwise, with an empty string for a missing value.
    /// Duplicate property ids give duplicate entries.
    /// </summary>
    public List<KeyValueRPC_IDString> GetPropertyValues(string fileGuid)
    {
        List<KeyValueRPC_IDString> values = new List<KeyValueRPC_IDString>();
        PluginWeb_File file = GetUploadController().FindFileByGuid(fileGuid);
        if (file == null)
        {
            FileLogger.Trace(StringResolver.Resolve(539575562) + fileGuid, null);
            return values;
        }

        file.Properties.Select(property => property.PropertyDefinitionMasterID).ToList().ForEach(propertyId =>
        {
            FileUploadHandler handler = GetUploadController().FindCandidate(candidate => (long)candidate.PropertyDefinition() == (long)propertyId);
            string value = string.Empty;
            if (handler != null)
            {
                value = handler.GetDisplayValue(file);
            }
            else
            {
                value = file.GetPropertyIfExists(propertyId)?.TextValue ?? string.Empty;
            }

            values.Add(new KeyValueRPC_IDString { Key = propertyId, Value = value });
        });
        return values;
    }

    private PluginWeb_FilePreview CreateDrawingPreview(PluginWeb_File file)
    {
        PluginWeb_FilePreview preview = new PluginWeb_FilePreview();
        preview.Data = GetQueryService().GetPreviewData(file.NativeFileGuid);
        return preview;
    }

    private PluginWeb_FilePreview CreateModelPreview(PluginWeb_File file)
    {
        return new PluginWeb_FilePreview();
    }

    /// <summary>
    /// Common rows plus a detail row, which is added only when the query service returns non-blank
    /// text.
    /// </summary>
    private List<KeyValueStringString> GetDrawingInfo(PluginWeb_File file)
    {
        FileLogger.Trace(StringResolver.Resolve(539575649) + file.FileName, null);
        List<KeyValueStringString> info = GetCommonInfo(file);
        FileLogger.Trace(StringResolver.Resolve(539575469) + file.FileName, null);
        FileLogger.Trace(StringResolver.Resolve(539575547) + file.NativeFileGuid, null);
        string fileDetail = GetQueryService().GetFileDetail(file.NativeFileGuid);
        if (!string.IsNullOrWhiteSpace(fileDetail))
        {
            FileLogger.Trace(StringResolver.Resolve(539575503) + fileDetail, null);
            info.Add(new KeyValueStringString { Key = Localizer.Translate(StringResolver.Resolve(539575354)), Value = fileDetail });
        }

        FileLogger.Trace(string.Format(StringResolver.Resolve(539575338), info.Count), null);
        return info;
    }

    /// <summary>
    /// Adds a rooms row only for a positive room count, and for IFC files a row from the property
    /// with master id -998 when the file has one.
    /// </summary>
    private List<KeyValueStringString> GetModelInfo(PluginWeb_File file)
    {
        List<KeyValueStringString> info = GetCommonInfo(file);
        if (file.RoomsExport.Value > 0)
        {
            info.Add(new KeyValueStringString { Key = Localizer.Translate(StringResolver.Resolve(539575419)), Value = file.RoomsExport.Value.ToString() });
        }

        if (file.FileAssetType == DocumentKind.IFC)
        {
            PluginWeb_Property property = file.Properties.Find(candidate => (long)candidate.PropertyDefinitionMasterID == -998L);
            if (property != null)
            {
                info.Add(new KeyValueStringString { Key = StringResolver.Resolve(539575391), Value = property.TextValue });
            }
        }

        return info;
    }

    /// <summary>
    /// The version row is always added, with a null value when BoxCad is disabled.
    /// </summary>
    private List<KeyValueStringString> GetCommonInfo(PluginWeb_File file)
    {
        List<KeyValueStringString> info = new List<KeyValueStringString>();
        info.Add(new KeyValueStringString { Key = Localizer.Translate(StringResolver.Resolve(539575371)), Value = file.NativeCadName });
        info.Add(new KeyValueStringString { Key = Localizer.Translate(StringResolver.Resolve(539581371)), Value = string.IsNullOrWhiteSpace(file.LastUpload) ? string.Empty : file.LastUpload });
        info.Add(new KeyValueStringString { Key = Localizer.Translate(StringResolver.Resolve(539597985)), Value = GetViewState().IsBoxCadEnabled() ? file.BoxData.Version : null });
        return info;
    }

    /// <summary>
    /// Replaces the stored selection with the same Id. An unknown file or Id only logs. For the
    /// room export, the selected flag is copied into RoomsExport while its count is kept, and just
    /// this one file is pushed.
    /// </summary>
    public void UpdatePreviewSelection(string fileGuid, PluginWeb_PreviewSelection selection)
    {
        PluginWeb_File file = GetUploadController().FileCache.FirstOrDefault(candidate => candidate.NativeFileGuid == fileGuid);
        if (file == null)
        {
            FileLogger.Warn(string.Format(StringResolver.Resolve(539581353), fileGuid, selection.Id), null);
            return;
        }

        int index = file.PreviewSelections.FindIndex(candidate => candidate.Id == selection.Id);
        if (index < 0)
        {
            FileLogger.Warn(string.Format(StringResolver.Resolve(539581409), fileGuid, selection.Id), null);
            return;
        }

        file.PreviewSelections[index] = selection;
        if (selection.Id == ExportKind.RoomExport)
        {
            file.RoomsExport = new KeyValueBooleanNumber(selection.Selected, file.RoomsExport.Value);
        }

        UpdateFiles(new List<PluginWeb_File> { file });
    }

    /// <summary>
    /// Empty hook called for each file that accepted a value in SetPropertyValues.
    /// </summary>
    public virtual void OnPropertyValueApplied(PluginWeb_File file, EntityId propertyId, object value)
    {
    }

    /// <summary>
    /// Empty hook for subclasses; none of the methods here call it.
    /// </summary>
    public virtual void OnFileChanged(PluginWeb_File file)
    {
    }
}
