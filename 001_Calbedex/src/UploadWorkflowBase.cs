/*
 * Drives the upload of a project's export packages by collecting them in a shared SessionState,
 * checking them before and after export, checking project-wide limits and server-side file
 * validation, and then passing the batch to a request factory chosen by session type. Progress
 * text and per-file results go to callers through two private events, which they join through the
 * add and remove handler methods. Once the request is attempted, a finally block runs Cleanup,
 * which empties the batch, clears the progress text and runs the OnCleanup hook. Subclasses supply
 * the per-item operations and can override validation, item results and cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;

/// <summary>
/// Base workflow for uploading exported packages of a project
/// </summary>
internal abstract class UploadWorkflowBase<T0> where T0 : ProjectDataModel
{
    private readonly CadProgram _cadProgram;
    private readonly string _pluginName;
    private readonly string _cadFileExtension;
    private readonly string _viewWhiteListRegex;
    /// <summary>
    /// Batch state shared by the upload steps: packages are added to its Resources, exported and
    /// validated there, and handed to the request factory; Cleanup resets it so the next upload
    /// starts empty.
    /// </summary>
    protected readonly SessionState PendingBatch;
    private bool _isCancelled;

    /// <summary>
    /// Carries both progress updates (PROCESSING status, empty file name) and per-file results;
    /// outside code subscribes only through AddStatusHandler and RemoveStatusHandler.
    /// </summary>
    private event EventHandler<FileEventArgs> StatusChanged;

    private event EventHandler<FileMapping> LogWritten;

    public IExportService Transport;

    public abstract ExportResult ExecuteCreate(ExportPackage package, T0 item, WebFileUpload upload, FileUploadItem file);

    public abstract ExportResult ExecuteWithConfiguration(ExportPackage package, T0 item, string configuration, WebFileUpload upload, FileUploadItem file);

    public abstract void ExecuteUpdate(ExportPackage package, T0 item, WebFileUpload upload, FileUploadItem file);

    public abstract List<PluginDataItem> GetRoomRecords();

    public abstract void AddView3DItem(ExportPackage package, T0 item, WebFileUpload upload);

    public abstract void ExecuteVerify(ExportPackage package, T0 item, WebFileUpload upload, FileUploadItem file);

    public abstract void ExecuteNotify(ExportPackage package, T0 item, WebFileUpload upload, FileUploadItem file);

    public abstract ExportResult ExecuteForFile(ExportPackage package, T0 item, SheetRecord sheet, FileUploadItem file);

    public abstract void ExecuteForSheet(ExportPackage package, T0 item, SheetRecord sheet);

    /// <summary>
    /// The program, extension, plugin name and optional view regex are stored and passed unchanged
    /// to every package's Export call in ExportPackages; each workflow instance gets its own batch.
    /// </summary>
    protected UploadWorkflowBase(CadProgram cadProgram, string cadFileExtension, string pluginName, string viewWhiteListRegex = null)
    {
        _cadProgram = cadProgram;
        _cadFileExtension = cadFileExtension;
        _pluginName = pluginName;
        _viewWhiteListRegex = viewWhiteListRegex;
        PendingBatch = new SessionState();
    }

    public void AddStatusHandler(EventHandler<FileEventArgs> statusEventHandler)
    {
        StatusChanged += statusEventHandler;
    }

    public void RemoveStatusHandler(EventHandler<FileEventArgs> statusEventHandler)
    {
        StatusChanged -= statusEventHandler;
    }

    public void AddLogHandler(EventHandler<FileMapping> logEventHandler)
    {
        LogWritten += logEventHandler;
    }

    public void RemoveLogHandler(EventHandler<FileMapping> logEventHandler)
    {
        LogWritten -= logEventHandler;
    }

    public virtual void OnItemPrepared(T0 item)
    {
    }

    /// <summary>
    /// Runs last in Cleanup, after the batch is reset and the progress text cleared, wrapped in
    /// ActionRunner.Run.
    /// </summary>
    protected virtual void OnCleanup()
    {
    }

    protected virtual ExportResult BuildItemResult(T0 item)
    {
        return null;
    }

    /// <summary>
    /// Checks a locked project first and stops there without calling TryValidate; otherwise the
    /// TryValidate hook decides. Returns true only when both pass.
    /// </summary>
    private bool CheckPreconditions(ProjectDataModel model, out ErrorCatalog.Message2 message)
    {
        // The out parameter must be set on every path, so it starts as an empty message and is
        // replaced only on failure.
        message = new ErrorCatalog.Message2(string.Empty, Array.Empty<object>());
        if (model.ProjectContext.IsLocked())
        {
            message = ErrorCatalog.UploadBlocked;
            FileLogger.Info(message.GetText(), null);
            return false;
        }

        if (!TryValidate(out message))
        {
            FileLogger.Warn(string.Format(StringResolver.Resolve(539620450), message), null);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs the validator over every package. For each invalid result it scans the errors in order
    /// and stops at the first one whose message gives a file name, then raises a FAILED status for
    /// that file. An invalid result with no file name raises no status but still makes the method
    /// return false.
    /// </summary>
    private bool ValidatePackages(List<ExportPackage> packages, ValidatorBase<ExportPackage> validator)
    {
        ArgumentGuard.RequireNotNull(validator, StringResolver.Resolve(539560878), StringResolver.Resolve(539560862));
        var results = ValidationExtensions2.ValidateEach(validator, packages);
        foreach (var result in results)
        {
            if (!result.IsValid)
            {
                // Reset for each invalid result so a name found for an earlier package is not
                // reported again for this one.
                string fileName = null;
                foreach (var failure in result.Errors)
                {
                    if (AppUtilities.TryExtractMatch(failure.ErrorMessage, ref fileName))
                    {
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(fileName))
                {
                    var status = ExportResult.Create(ExportStatus.FAILED, ErrorCatalog.Combine(new ErrorCatalog.DocumentRef[] { ErrorCatalog.ValidationFailed, ErrorCatalog.ContactSupport }), false, string.Empty);
                    RaiseStatus(new FileEventArgs(status, fileName, string.Empty));
                }
            }
        }

        return !ValidationExtensions2.AnyInvalid(results);
    }

    /// <summary>
    /// Default passes with an empty message; subclasses override it to add their own checks.
    /// </summary>
    protected virtual bool TryValidate(out ErrorCatalog.Message2 message)
    {
        message = new ErrorCatalog.Message2(string.Empty, Array.Empty<object>());
        return true;
    }

    /// <summary>
    /// Builds one package for the whole model, keyed by the project id, and appends it to the
    /// batch. The ProjectId comes from the first model element, so ModelElements must hold at least
    /// one entry. The package is hidden and unflagged.
    /// </summary>
    private bool AddModelPackage(ProjectDataModel model)
    {
        ArgumentGuard.RequireNotEmpty(model.ModelData.Project.Id, StringResolver.Resolve(539560902), StringResolver.Resolve(539560744));
        var package = new ExportPackage
        {
            Identifier = model.ModelData.Project.Id,
            Title = model.ModelData.Name,
            ProjectId = model.ModelElements[0].Guid,
            GeometrySelection = null,
            Summary = string.Empty,
            ArchiveFileName = string.Empty,
            Options = null
        };
        package.SetHidden(true);
        package.SetFlagged(false);
        PendingBatch.Resources.Add(package);
        return false;
    }

    /// <summary>
    /// A package with no model GUID is left as it is. TryGetValue leaves remappedGuid null when the
    /// GUID has no entry, so unmapped GUIDs keep their original value. For example, a remap of "A"
    /// to "B" turns ModelGuid "A" into "B" and logs the change.
    /// </summary>
    private void RemapModelGuid(ExportPackage package, ProjectDataModel model)
    {
        if (package.Options.ModelGuid == null)
        {
            return;
        }

        string originalGuid = package.Options.ModelGuid;
        string remappedGuid;
        model.guidRemap.TryGetValue(originalGuid, out remappedGuid);
        if (!string.IsNullOrEmpty(remappedGuid))
        {
            package.Options.ModelGuid = remappedGuid;
            FileLogger.Info(StringResolver.Resolve(539560372) + originalGuid + StringResolver.Resolve(539560338) + remappedGuid + StringResolver.Resolve(539560325) + package.Options.ModelName, null);
        }
    }

    /// <summary>
    /// The order matters: path checks run before Export writes anything, and the project-file check
    /// runs after Export so that it sees the exported output. An empty batch returns false before
    /// any validation.
    /// </summary>
    private bool PrepareResources(ProjectDataModel model)
    {
        if (PendingBatch.Resources.Count <= 0)
        {
            FileLogger.Debug(StringResolver.Resolve(539560420), null);
            return false;
        }

        // True when the model has changes but no model file; both validators receive it.
        bool changedWithoutModel = model.GetHasChanges() && !model.GetHasModelFile();
        if (!ValidatePackages(PendingBatch.Resources, new PathHelper(changedWithoutModel)))
        {
            FileLogger.Debug(StringResolver.Resolve(539560230), null);
            return false;
        }

        ExportPackages();

        if (!ValidatePackages(PendingBatch.Resources, new ProjectFileValidator(changedWithoutModel, model.GetIncludeHidden())))
        {
            FileLogger.Debug(StringResolver.Resolve(539560298), null);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Exports each package in list order with the settings given to the constructor.
    /// </summary>
    private void ExportPackages()
    {
        foreach (ExportPackage package in PendingBatch.Resources)
        {
            package.Export(_cadProgram, _cadFileExtension, _pluginName, _viewWhiteListRegex);
        }
    }

    /// <summary>
    /// A null return means the upload may go on, and a FAILED result means it stops. The checks run
    /// in order: sync options, the drawing limit, then (only when hidden items are included and
    /// BoxSettings exists) server validation, and finally a one-time fetch of the project revision.
    /// </summary>
    private ExportResult ValidateProject(ProjectDataModel model)
    {
        if (model.GetSyncOptions() == null)
        {
            FileLogger.Error(string.Concat(StringResolver.Resolve(539560190), Environment.NewLine, StringResolver.Resolve(539560169)), null);
            return ExportResult.Create(ExportStatus.FAILED, ErrorCatalog.MissingSyncOptions, false, string.Empty);
        }

        ErrorCatalog.Message2 limitMessage;
        if (ExceedsBatchLimit(model, out limitMessage))
        {
            return ExportResult.Create(ExportStatus.FAILED, limitMessage, false, string.Empty);
        }

        // Without hidden items the server validation and revision fetch are skipped entirely.
        if (!model.GetIncludeHidden())
        {
            return null;
        }

        if (model.BoxSettings == null)
        {
            FileLogger.Error(StringResolver.Resolve(539560136), null);
            return null;
        }

        FileLogger.Warn(StringResolver.Resolve(539560046), null);
        // No files are excluded from validation here.
        Calbedex.Plugins.Core.RPC.ValidationResult validation = ValidateFiles(model, new List<string>());
        if (validation != null)
        {
            // Errors keyed by file GUID are checked before server errors, and only the first
            // non-empty group is reported. Each entry raises a FAILED status for its file, and the
            // overall result uses the server's overall text or the generic validation message.
            if (CollectionHelpers.HasItems(validation.fileGUIDToError))
            {
                foreach (KeyValueStringString error in validation.fileGUIDToError)
                {
                    RaiseStatus(new FileEventArgs(ExportResult.Create(ExportStatus.FAILED, new ErrorCatalog.Message2(error.Value, Array.Empty<object>()), false, string.Empty), error.Key, string.Empty));
                }

                return ExportResult.Create(ExportStatus.FAILED, string.IsNullOrEmpty(validation.overAllError) ? ErrorCatalog.ValidationFailed : new ErrorCatalog.Message2(validation.overAllError, Array.Empty<object>()), false, string.Empty);
            }

            if (CollectionHelpers.HasItems(validation.fileGUIDServerError))
            {
                foreach (KeyValueStringString error in validation.fileGUIDServerError)
                {
                    RaiseStatus(new FileEventArgs(ExportResult.Create(ExportStatus.FAILED, new ErrorCatalog.Message2(error.Value, Array.Empty<object>()), false, string.Empty), error.Key, string.Empty));
                }

                return ExportResult.Create(ExportStatus.FAILED, string.IsNullOrEmpty(validation.overAllError) ? ErrorCatalog.ValidationFailed : new ErrorCatalog.Message2(validation.overAllError, Array.Empty<object>()), false, string.Empty);
            }

            // An overall error with no per-file entries still fails the upload.
            if (!string.IsNullOrEmpty(validation.overAllError))
            {
                return ExportResult.Create(ExportStatus.FAILED, new ErrorCatalog.Message2(validation.overAllError, Array.Empty<object>()), false, string.Empty);
            }

            // Warnings do not fail the upload; they only go to the log event.
            foreach (KeyValueStringString warning in validation.fileGUIDToWarnings)
            {
                RaiseLog(FileMapping.Create(new ErrorCatalog.Message2(warning.Value, Array.Empty<object>()), warning.Key, StringResolver.Resolve(539560019)));
            }
        }

        // The revision is fetched only when the upload log box is shown and the model has no
        // revision yet, so once one is stored, later calls skip the request.
        if (!model.BoxSettings.ShowUploadLogTextBox || model.GetProjectRevision().HasValue)
        {
            return null;
        }

        Tuple<EntityId?, string> project = FetchProject(model, model.GetSourceName());
        // FetchProject reports failure through the error string rather than an exception.
        if (project.Item2 != null)
        {
            return ExportResult.Create(ExportStatus.FAILED, new ErrorCatalog.Message2(project.Item2, Array.Empty<object>()), false, string.Empty);
        }

        model.SetProjectRevision(project.Item1);
        return null;
    }

    /// <summary>
    /// Any exception from building or sending the request becomes a CONNECTION_ERROR result instead
    /// of propagating. The finally block resets the batch after the request has used
    /// PendingBatch.Resources, whether the request succeeded or failed.
    /// </summary>
    public virtual ExportResult ExecuteUpload(ProjectDataModel model)
    {
        ExportResult result;
        IRequestFactory requestFactory = CreateRequestFactory(model);
        try
        {
            FileLogger.Info(StringResolver.Resolve(539560002), null);
            ReportProgress("Starting upload");
            result = requestFactory.CreateRequest(model, PendingBatch.Resources);
        }
        catch (Exception exc)
        {
            FileLogger.Error(string.Format("Unexpected exception {0}", exc.GetType()), exc);
            result = ExportResult.Create(ExportStatus.CONNECTION_ERROR, ErrorCatalog.Combine(new ErrorCatalog.DocumentRef[] { ErrorCatalog.NetworkInterrupted, ErrorCatalog.ContactSupport }), false, string.Empty);
        }
        finally
        {
            Cleanup();
        }

        return result;
    }

    /// <summary>
    /// Order: empty the batch, send a PROCESSING status with empty detail to clear any progress
    /// text shown, then run the subclass hook.
    /// </summary>
    public void Cleanup()
    {
        PendingBatch.Reset();
        ReportProgress(string.Empty);
        ActionRunner.Run(() => OnCleanup(), null);
    }

    /// <summary>
    /// Writes upload metadata for one file as BMetaData.xml in the package work directory, keeping
    /// only properties that have a definition id. XDocument.Save overwrites an existing file of
    /// that name. Only the bare file name is then added to ExtraFiles, so it is resolved against
    /// the work directory.
    /// </summary>
    private static void WriteMetaData(ExportPackage package, ProjectDataModel model, BoxCADFile file)
    {
        var boxCADProperties = file.Properties.Where(app => PropertyExtensions.HasDefinitionId(app));

        var bMetaData = new BoxUploadMetaData
        {
            Filename = file.Name,
            FolderID = file.FolderID,
            MasterID = file.MasterID,
            AreaFileID = file.AreaFileID,
            Properties = boxCADProperties.Select(app => new KeyValueRPC_IDString
            {
                Key = app.PropertyDefinitionMasterID,
                Value = app.DummyString
            }).ToList(),
            StatusCodeID = file.SelectedStatusID,
            DbePdfFilePath = package.Summary,
            UploadLogID = model.GetProjectRevision(),
            SelectedPackageID = model.GetPreviousRevision()
        };

        var metaFileName = "BMetaData.xml";
        var filename = Path.Combine(package.WorkDirectory, metaFileName);
        var serializer = new XElementSerializer();

        var root = serializer.ToElement(bMetaData, metaFileName);
        var xDocument = new XDocument();
        xDocument.Add(root);
        xDocument.Save(filename);

        package.ExtraFiles.Add(new ElementNode(metaFileName));
    }

    public CadServiceClient CreateSession(ProjectDataModel model)
    {
        // The session client uses the layout code of the project context.
        ExportLayout layout = model.ProjectContext.Layout;
        return new CadServiceClient(model.FileName, _cadProgram, layout.Code, null);
    }

    /// <summary>
    /// Builds a new client on each call from the site code and the project id in BoxSettings, so
    /// BoxSettings must be set; ValidateProject checks it for null before validating files.
    /// </summary>
    public XmlValueValidator CreateApiClient(ProjectDataModel model)
    {
        string siteCode = SessionManager.GetSiteCode();
        return new XmlValueValidator(model.FileName, model.BoxSettings.ProjectID, siteCode, CadProgramConverter.ToCadProgramEnum(_cadProgram));
    }

    /// <summary>
    /// An empty file name marks the event as a progress update rather than a per-file result.
    /// </summary>
    protected void ReportProgress(string text)
    {
        ExportResult result = ExportResult.FromStatus(ExportStatus.PROCESSING);
        result.Detail = text;
        StatusChanged?.Invoke(this, new FileEventArgs(result, string.Empty, string.Empty));
    }

    /// <summary>
    /// Logs before notifying subscribers. Failed results add the code to the name: a failed "A.dwg"
    /// with code 12 logs as "A.dwg #12". The reason part is appended only when the message text is
    /// not empty.
    /// </summary>
    protected void RaiseStatus(FileEventArgs args)
    {
        if (args.GetFile() != null)
        {
            string value = args.GetFile().Status == ExportStatus.FAILED
                ? args.FileName + " #" + args.GetFile().Code
                : args.FileName;

            string reason = string.IsNullOrEmpty(args.GetFile().Message.GetText())
                ? string.Empty
                : StringResolver.Resolve(539561802) + args.GetFile().Message.GetText();

            FileLogger.Warn(string.Format(StringResolver.Resolve(539561731), value, args.GetFile().Status, reason), null);
        }

        StatusChanged?.Invoke(this, args);
    }

    protected void RaiseLog(FileMapping mapping)
    {
        LogWritten?.Invoke(this, mapping);
    }

    /// <summary>
    /// Keys come from native file GUIDs on admin projects and from external drawing ids otherwise.
    /// A sheet counts as new when its key is not among the existing sheets, and duplicate keys
    /// count once per sheet.
    /// </summary>
    private static bool ExceedsBatchLimit(ProjectDataModel model, out ErrorCatalog.Message2 message)
    {
        DisplayOptions options = model.GetSyncOptions();
        List<string> keys;
        if (SessionManager.IsAdminProject())
        {
            keys = model.DrawingData.Sheets.Select(sheet => sheet.GetNativeFileGuid()).ToList();
        }
        else
        {
            keys = model.DrawingData.Sheets.Select(sheet => sheet.DrawingExternalId).ToList();
        }

        int newCount = keys.Count(key => !model.DrawingData.GetExistingSheets().ContainsKey(key));
        int existingCount = model.DrawingData.GetExistingSheets().Count;
        message = new ErrorCatalog.Message2(string.Empty, Array.Empty<object>());
        // The check runs only when a drawing limit is set above zero. It fails when the new sheets
        // plus the drawings already used go past the limit. For example, a limit of 50,
        // used drawings of 10 and 45 new sheets gives 55, which is over 50 and fails. The count of
        // existing sheets only feeds the message.
        if (options.GetMaxDrawings() > 0 && options.GetMaxDrawings() < newCount + options.GetUsedDrawings())
        {
            message = ErrorCatalog.BatchLimitExceeded(options.GetMaxDrawings(), options.GetUsedDrawings(), existingCount, newCount);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Admin projects upload through ExportUploader with an export service; all other projects use
    /// ProjectExporter2, which takes only the project service.
    /// </summary>
    private IRequestFactory CreateRequestFactory(ProjectDataModel model)
    {
        IProjectService projectService = SessionManager.GetOrCreatePluginHost().GetProjectService();
        if (SessionManager.IsAdminProject())
        {
            IExportService exportService = CreateExportService();
            return new ExportUploader(projectService, exportService, model);
        }

        return new ProjectExporter2(projectService);
    }

    /// <summary>
    /// Offline projects use the host's offline store, and online ones use its upload service.
    /// </summary>
    private static IExportService CreateExportService()
    {
        if (SessionManager.IsOfflineProject())
        {
            return new PlaceholderRenderer(SessionManager.GetOrCreatePluginHost().GetOfflineStore());
        }

        return new FmUploadController(SessionManager.GetOrCreatePluginHost().GetUploadService());
    }

    /// <summary>
    /// A null or empty mapping means there is nothing to confirm, and the method returns null. The
    /// user sees the mapping values joined with "; ". Yes logs each file and marks it succeeded,
    /// then returns null so the upload goes on. Any other answer, including no answer, marks each
    /// file FAILED and returns a cancelled-by-user failure.
    /// </summary>
    private ExportResult ConfirmExistingFiles()
    {
        if (PendingBatch.Mappings == null || PendingBatch.Mappings.Count == 0)
        {
            return null;
        }

        MessageBoxOutcome? outcome = StoreGateway.QueryStatus(
            StringResolver.Resolve(539601248),
            ErrorCatalog.FilesAlreadyExistTitle.ToLocalizedString(),
            ErrorCatalog.FilesAlreadyExist(string.Join("; ", PendingBatch.Mappings.Values)).ToLocalizedString());

        if (outcome.HasValue && outcome.Value == MessageBoxOutcome.Yes)
        {
            foreach (KeyValuePair<string, string> existing in PendingBatch.Mappings)
            {
                RaiseLog(FileMapping.Create(ErrorCatalog.FileAlreadyExists, existing.Key, StringResolver.Resolve(539561642)));
                RaiseStatus(new FileEventArgs(ExportResult.Succeeded(false, string.Empty), existing.Key, string.Empty));
            }

            return null;
        }

        foreach (KeyValuePair<string, string> existing in PendingBatch.Mappings)
        {
            RaiseLog(FileMapping.Create(new ErrorCatalog.Message2(string.Empty, Array.Empty<object>()), existing.Key, StringResolver.Resolve(539561642)));
            RaiseStatus(new FileEventArgs(ExportResult.Create(ExportStatus.FAILED, ErrorCatalog.FileAlreadyExists, false, string.Empty), existing.Key, string.Empty));
        }

        return ExportResult.Create(ExportStatus.FAILED, ErrorCatalog.CancelledByUser, false, string.Empty);
    }

    /// <summary>
    /// Validates every CAD file the model collects against the project's recorded file count,
    /// skipping the names in excludedFiles.
    /// </summary>
    private Calbedex.Plugins.Core.RPC.ValidationResult ValidateFiles(ProjectDataModel model, List<string> excludedFiles)
    {
        XmlValueValidator client = CreateApiClient(model);
        List<BoxCADFile> files = model.CollectCadFiles();
        return client.ValidateFilesWithCount(files, excludedFiles, model.ModelData.Project.FileCount, false);
    }

    /// <summary>
    /// Returns the fetched project id with a null error, or a null id with an error text. The
    /// validator's element exceptions carry their own message into the text, while other exceptions
    /// get a generic text; every exception is logged with its details.
    /// </summary>
    private Tuple<EntityId?, string> FetchProject(ProjectDataModel model, string sourceName)
    {
        try
        {
            return new Tuple<EntityId?, string>(new EntityId?(CreateApiClient(model).GetProject(sourceName)), null);
        }
        catch (Exception exc)
        {
            string error;
            if (exc is XmlValueValidator.ElementValueException || exc is XmlValueValidator.MissingElementException)
            {
                error = StringResolver.Resolve(539561623) + exc.Message;
            }
            else
            {
                error = StringResolver.Resolve(539561709);
            }

            FileLogger.Error(string.Format("Unexpected exception {0}", exc.GetType()), exc);
            return new Tuple<EntityId?, string>(null, error);
        }
    }
}
