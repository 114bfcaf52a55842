/*
 * Provides the shared machinery for processors that export drawing data. Contexts collect in the
 * batch, pass two validator rounds and get the program details stamped onto them, and the whole
 * list then goes to an export service chosen by whether the selection is locked. Request-level
 * checks cover sync options, an item limit, optional server validation and optional upload-log
 * creation; each failure becomes a FAILED UploadResult, while per-file problems go out through the
 * status event. Upload always ends in Finish, which resets the batch, clears the processing
 * message and runs OnFinished through Dispatcher2.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.RPC;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;
using FluentValidation;
using FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

/// <summary>
/// Subclasses supply the per-file and per-object steps through the abstract members. T0 fixes which
/// ExportRequest subtype those steps receive, while the shared helpers below take the base
/// ExportRequest.
/// </summary>
internal abstract class UploadProcessorBase<T0> where T0 : ExportRequest
{
    private readonly CadProgram cadProgram;
    private readonly string programVersion;
    private readonly string programName;
    private readonly string programBuild;
    /// <summary>
    /// Created once in the constructor, filled through its ojr list and reset by Finish after each
    /// upload, so one processor instance carries its batch from run to run.
    /// </summary>
    protected readonly UploadBatch batch;

    private bool isRunning;
    private event EventHandler<UploadEventArgs> statusChanged;
    private event EventHandler<ExportRecord2> progressChanged;

    public IPlanExporter transport;

    public abstract UploadResult ProcessFile(Context context, T0 request, Attachment attachment, ExportContext3 exportContext);
    public abstract UploadResult ProcessFileWithPath(Context context, T0 request, string path, Attachment attachment, ExportContext3 exportContext);
    public abstract void PrepareFile(Context context, T0 request, Attachment attachment, ExportContext3 exportContext);
    public abstract List<LevelRecord> GetLevels();
    public abstract void FinishFile(Context context, T0 request, Attachment attachment);
    public abstract void CompleteFile(Context context, T0 request, Attachment attachment, ExportContext3 exportContext);
    public abstract void CleanupFile(Context context, T0 request, Attachment attachment, ExportContext3 exportContext);
    public abstract UploadResult ProcessObject(Context context, T0 request, DrawingUploadItem item, ExportContext3 exportContext);
    public abstract void FinalizeObject(Context context, T0 request, DrawingUploadItem item);

    /// <summary>
    /// programBuild may stay null; all four program values are later copied onto every context by
    /// ApplyProgramInfo.
    /// </summary>
    protected UploadProcessorBase(CadProgram cadProgram, string programName, string programVersion, string programBuild = null)
    {
        this.cadProgram = cadProgram;
        this.programName = programName;
        this.programVersion = programVersion;
        this.programBuild = programBuild;
        batch = new UploadBatch();
    }

    /// <summary>
    /// Reads the current delegate, builds a combined one and swaps it in only if no other thread
    /// changed the field in the meantime. On a race, CompareExchange returns the newer value and
    /// the loop retries with it, so concurrent subscriptions are not lost.
    /// </summary>
    public void AddStatusChanged(EventHandler<UploadEventArgs> handler)
    {
        EventHandler<UploadEventArgs> current = statusChanged;
        EventHandler<UploadEventArgs> previous;
        do {
            previous = current;
            EventHandler<UploadEventArgs> combined = (EventHandler<UploadEventArgs>)Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref statusChanged, combined, previous);
        } while (current != previous);
    }

    /// <summary>
    /// Uses the same compare-and-swap loop with Delegate.Remove. Removing a handler that was never
    /// added leaves the list as it was, and the loop ends after one pass.
    /// </summary>
    public void RemoveStatusChanged(EventHandler<UploadEventArgs> handler)
    {
        EventHandler<UploadEventArgs> current = statusChanged;
        EventHandler<UploadEventArgs> previous;
        do {
            previous = current;
            EventHandler<UploadEventArgs> remaining = (EventHandler<UploadEventArgs>)Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref statusChanged, remaining, previous);
        } while (current != previous);
    }

    /// <summary>
    /// Uses the same lock-free combine loop as AddStatusChanged, but for the progress event.
    /// </summary>
    public void AddProgressChanged(EventHandler<ExportRecord2> handler)
    {
        EventHandler<ExportRecord2> current = progressChanged;
        EventHandler<ExportRecord2> previous;
        do {
            previous = current;
            EventHandler<ExportRecord2> combined = (EventHandler<ExportRecord2>)Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref progressChanged, combined, previous);
        } while (current != previous);
    }

    /// <summary>
    /// Uses the same lock-free removal loop as RemoveStatusChanged, but for the progress event.
    /// </summary>
    public void RemoveProgressChanged(EventHandler<ExportRecord2> handler)
    {
        EventHandler<ExportRecord2> current = progressChanged;
        EventHandler<ExportRecord2> previous;
        do {
            previous = current;
            EventHandler<ExportRecord2> remaining = (EventHandler<ExportRecord2>)Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref progressChanged, remaining, previous);
        } while (current != previous);
    }

    public virtual void OnStarting(T0 request)
    {
    }

    /// <summary>
    /// Called from Finish only through Dispatcher2.Run, via InvokeFinished.
    /// </summary>
    protected virtual void OnFinished()
    {
    }

    protected virtual UploadResult BuildResult(T0 request)
    {
        return null;
    }

    /// <summary>
    /// Applies two gates in order. A condition read from tge yields the fixed message hnm;
    /// otherwise the overridable TryGetValidationError decides. error is preset to an empty
    /// message, so it is never null when both gates pass.
    /// </summary>
    private bool CanExport(ExportRequest request, out Messages.ExportMessageArgs error)
    {
        error = new Messages.ExportMessageArgs(string.Empty, Array.Empty<object>());
        ExportRequest current = request;
        if (current.tge.lbq())
        {
            error = Messages.hnm;
            Logger.Debug(error.ToText());
            return false;
        }

        if (!TryGetValidationError(out error))
        {
            Logger.Info(string.Format(StringResolver.ResolveString(-1736849295), error));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs the validator on every context. For each invalid result, it scans the failures for the
    /// first message from which wd extracts a file name and raises a FAILED status for that file.
    /// Invalid results with no such name only affect the return value, which is true just when no
    /// result is invalid.
    /// </summary>
    private bool ValidateItems(List<Context> items, ValidatorBase<Context> validator)
    {
        ArgumentGuard.RequireNotNull(validator, StringResolver.ResolveString(-1736886339), StringResolver.ResolveString(-1736886387));
        List<FluentValidation.Results.ValidationResult> results = ValidatorExtensions.ValidateEach(validator, items);

        foreach (FluentValidation.Results.ValidationResult result in results)
        {
            if (!result.IsValid)
            {
                string fileName = null;
                foreach (ValidationFailure failure in result.Errors)
                {
                    // Stops at the first failure message that yields a match, so the name from
                    // that failure is the one reported.
                    if (wd.TryExtractMatch(failure.ErrorMessage, out fileName))
                    {
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(fileName))
                {
                    UploadResult failed = UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, Messages.Combine(Messages.hoa, Messages.hnf));
                    RaiseStatus(new UploadEventArgs(failed, fileName));
                }
            }
        }

        return !ValidatorExtensions.HasInvalidResults(results);
    }

    /// <summary>
    /// By default, reports no error. An override returns false with a message to make CanExport
    /// refuse, and CanExport then logs that message at Info level.
    /// </summary>
    protected virtual bool TryGetValidationError(out Messages.ExportMessageArgs error)
    {
        error = new Messages.ExportMessageArgs(string.Empty, Array.Empty<object>());
        return true;
    }

    /// <summary>
    /// Adds one hidden, unflagged context for the model file. tgg.tdu.tkd must be non-empty, which
    /// the guard checks, and tgi must hold at least one element, because its first entry supplies
    /// the Guid.
    /// </summary>
    private bool AddModelFile(ExportRequest request)
    {
        ArgumentGuard.RequireNotEmpty(request.tgg.tdu.tkd, StringResolver.ResolveString(-1736886315), StringResolver.ResolveString(-1736886469));
        Context context = new Context();
        context.dje_qWSZNKWB9QLAGQUNB35VH77539B4Q45PQGSFR3NDWD6XLKC253T6Q_dortatix = request.tgg.tdu.tkd;
        context.gyk = request.tgg.tdt;
        context.dje_q2573SBV7J56BVPZ6Q2CLA5HM4S_dortatix = request.tgi[0].Guid;
        context.gyy = null;
        context.gyz = string.Empty;
        context.dje_q267MFDT6GUHF62QG6YWS4J2PKA_dortatix = string.Empty;
        context.gza = null;
        context.SetHidden(true);
        context.SetFlagged(false);
        batch.ojr.Add(context);
        return false;
    }

    /// <summary>
    /// Swaps gza.tej for its entry in fev when one exists and is non-empty. For example, tej "A"
    /// with fev {"A": "B"} becomes "B" and is logged with tei. context.gza must be non-null,
    /// because the first step reads through it.
    /// </summary>
    private void ApplyMapping(Context context, ExportRequest request)
    {
        if (context.gza.tej == null)
        {
            return;
        }

        string originalValue = context.gza.tej;
        // When the key is missing, TryGetValue leaves mappedValue null, so the IsNullOrEmpty test
        // below covers both a missing key and an empty mapping.
        request.fev.TryGetValue(originalValue, out string mappedValue);
        if (!string.IsNullOrEmpty(mappedValue))
        {
            context.gza.tej = mappedValue;
            Logger.Debug(StringResolver.ResolveString(-1736886873) + originalValue + StringResolver.ResolveString(-1736886911) + mappedValue + StringResolver.ResolveString(-1736886890) + context.gza.tei);
        }
    }

    /// <summary>
    /// Runs three checks in order, each logged as fatal and ending preparation on failure: the
    /// batch is non-empty, the aqi round passes, and the bbx round passes. Program details are
    /// stamped between the two rounds, so bbx sees contexts that already carry them.
    /// </summary>
    private bool PrepareBatch(ExportRequest request)
    {
        if (batch.ojr.Count <= 0)
        {
            Logger.Fatal(StringResolver.ResolveString(-1736886793));
            return false;
        }

        // Strict validation applies only when GetHasChanges holds and GetHasModelFile does not. Both validators get the
        // same flag.
        bool strict = request.GetHasChanges() && !request.GetHasModelFile();
        if (!ValidateItems(batch.ojr, new aqi(strict)))
        {
            Logger.Fatal(StringResolver.ResolveString(-1736886987));
            return false;
        }

        // Runs only after the aqi round succeeds, so a failed first round leaves the contexts
        // without program details.
        ApplyProgramInfo();
        if (!ValidateItems(batch.ojr, new bbx(strict, request.GetIncludeHidden())))
        {
            Logger.Fatal(StringResolver.ResolveString(-1736886919));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Passes the same four constructor values to gzm on each context in the batch.
    /// </summary>
    private void ApplyProgramInfo()
    {
        foreach (Context context in batch.ojr)
        {
            context.gzm(cadProgram, programName, programVersion, programBuild);
        }
    }

    /// <summary>
    /// Returns null to proceed or a FAILED result to stop. The order is: sync options present, item
    /// limit, and then, only when GetIncludeHidden holds, server validation followed by optional
    /// upload-log creation.
    /// </summary>
    private UploadResult ValidateBeforeUpload(ExportRequest request)
    {
        if (request.GetSyncOptions() == null)
        {
            Logger.Error(StringResolver.ResolveString(-1736887059) + Environment.NewLine + StringResolver.ResolveString(-1736887046));
            return UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, Messages.hne);
        }

        if (ExceedsLimit(request, out Messages.ExportMessageArgs limitError))
        {
            return UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, limitError);
        }

        // When GetIncludeHidden is false, server validation and upload-log creation are skipped. Null means "no
        // error, continue".
        if (!request.GetIncludeHidden())
        {
            return null;
        }

        // A missing tgf is logged as an error, yet returning null still lets the upload proceed.
        if (request.tgf == null)
        {
            Logger.Error(StringResolver.ResolveString(-1736887077));
            return null;
        }

        Logger.Info(StringResolver.ResolveString(-1736887171));
        // Calls the server with an empty list of file ids.
        Calbedex.Plugins.Core.RPC.ValidationResult validation = ValidateOnServer(request, new List<string>());
        if (validation != null)
        {
            // Per-file errors win over per-file server errors, which win over a lone overall
            // error. Each per-file entry raises its own FAILED status keyed by file GUID, and the
            // returned result carries the overall error, or hoa when that is empty.
            if (validation.fileGUIDToError.Any())
            {
                foreach (KeyValueStringString fileError in validation.fileGUIDToError)
                {
                    RaiseStatus(new UploadEventArgs(UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, new Messages.ExportMessageArgs(fileError.Value, Array.Empty<object>())), fileError.Key));
                }

                return UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, string.IsNullOrEmpty(validation.overAllError) ? Messages.hoa : new Messages.ExportMessageArgs(validation.overAllError, Array.Empty<object>()));
            }

            if (validation.fileGUIDServerError.Any())
            {
                foreach (KeyValueStringString serverError in validation.fileGUIDServerError)
                {
                    RaiseStatus(new UploadEventArgs(UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, new Messages.ExportMessageArgs(serverError.Value, Array.Empty<object>())), serverError.Key));
                }

                return UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, string.IsNullOrEmpty(validation.overAllError) ? Messages.hoa : new Messages.ExportMessageArgs(validation.overAllError, Array.Empty<object>()));
            }

            if (!string.IsNullOrEmpty(validation.overAllError))
            {
                return UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, new Messages.ExportMessageArgs(validation.overAllError, Array.Empty<object>()));
            }

            // Warnings never stop the upload; each one becomes a progress record for its file.
            foreach (KeyValueStringString warning in validation.fileGUIDToWarnings)
            {
                RaiseProgress(ExportRecord2.Create(new Messages.ExportMessageArgs(warning.Value, Array.Empty<object>()), warning.Key, StringResolver.ResolveString(-1736887232)));
            }
        }

        // Creates an upload log only when the text box option is on and no project revision is set
        // yet. On success, the new id becomes the revision, so a later pass with the same request
        // skips creation.
        if (request.tgf.ShowUploadLogTextBox && request.GetProjectRevision() == null)
        {
            Tuple<EntityId?, string> uploadLog = CreateUploadLog(request, request.GetSourceName());
            // A non-null Item2 is the error text from CreateUploadLog and means that creation
            // failed.
            if (uploadLog.Item2 != null)
            {
                return UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, new Messages.ExportMessageArgs(uploadLog.Item2, Array.Empty<object>()));
            }

            request.SetProjectRevision(uploadLog.Item1);
        }

        return null;
    }

    /// <summary>
    /// Sends batch.ojr through the service from CreateExportService. An exception inside the try
    /// becomes CONNECTION_ERROR with hob and hnf, logged with its type, and the finally block calls
    /// Finish on success and failure alike. CreateExportService runs before the try, so an
    /// exception from it escapes without Finish.
    /// </summary>
    public virtual UploadResult Upload(ExportRequest request)
    {
        ExportServiceBase service = CreateExportService(request);
        try {
            Logger.Debug(StringResolver.ResolveString(-1736887215));
            RaiseProcessing(StringResolver.ResolveString(-1736887369));
            UploadResult result = service.ExportItems(request, batch.ojr);
            return result;
        }
        catch (Exception exception) {
            Logger.Error(string.Format(StringResolver.ResolveString(-1736887408), exception.GetType()), exception);
            return UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.CONNECTION_ERROR, Messages.Combine(Messages.hob, Messages.hnf));
        }
        finally {
            Finish();
        }
    }

    /// <summary>
    /// Resets the batch, sends a PROCESSING status with an empty message, then hands OnFinished to
    /// Dispatcher2.Run instead of calling it directly.
    /// </summary>
    public void Finish()
    {
        batch.Reset();
        RaiseProcessing(string.Empty);
        Dispatcher2.Run(InvokeFinished);
    }

    /// <summary>
    /// Builds metadata from the CAD file, keeping only properties for which boh.HasDefinitionId
    /// holds. It saves the metadata as an XML document under context.tgn and registers the file
    /// name on the context, so the file is exported with the others. Because the file name is
    /// fixed, a second call for the same folder overwrites the earlier file.
    /// </summary>
    private static void WriteMetadata(Context context, ExportRequest request, BoxCADFile cadFile)
    {
        IEnumerable<BoxCADProperty> activeProperties = cadFile.Properties.Where((BoxCADProperty property) => boh.HasDefinitionId(property));

        BoxUploadMetaData metadata = new BoxUploadMetaData
        {
            Filename = cadFile.Name,
            FolderID = cadFile.FolderID,
            MasterID = cadFile.MasterID,
            AreaFileID = cadFile.AreaFileID,
            Properties = activeProperties.Select((BoxCADProperty property) => new KeyValueRPC_IDString
            {
                Key = property.PropertyDefinitionMasterID,
                Value = property.DummyString
            }).ToList(),
            StatusCodeID = cadFile.SelectedStatusID,
            DbePdfFilePath = context.gyz,
            UploadLogID = request.GetProjectRevision(),
            SelectedPackageID = request.GetPreviousRevision()
        };
        string metadataFileName = StringResolver.ResolveString(-1736847367);
        string metadataPath = Path.Combine(context.tgn, metadataFileName);
        MetadataXmlWriter writer = new MetadataXmlWriter();
        XElement element = writer.ToElement(metadata, metadataFileName);
        XDocument document = new XDocument();
        document.Add(element);
        document.Save(metadataPath);
        context.dje_q9XPJ598UBU5R6FUKSZ62YKFVVX_dortatix.Add(new FileExportItem(metadataFileName));
    }

    public yb CreateUploadJob(ExportRequest request)
    {
        return new yb(request.tgd, cadProgram, request.tge.tjg.tis);
    }

    /// <summary>
    /// Builds a new connection on every call from tgf.ProjectID and the session data version, so
    /// tgf must be set. ValidateOnServer and CreateUploadLog each get their own connection.
    /// </summary>
    public CadProgramConnectionBase CreateUploadClient(ExportRequest request)
    {
        string dataVersion = PluginSession.GetDataVersion();
        return new CadProgramConnectionBase(request.tgd, request.tgf.ProjectID, dataVersion, CadProgramMapping.ToCadProgramEnum(cadProgram));
    }

    /// <summary>
    /// Sends a PROCESSING result with the message in mcr. Unlike RaiseStatus, it writes no log
    /// line.
    /// </summary>
    protected void RaiseProcessing(string message)
    {
        UploadResult processing = UploadResult.FromStatus(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.PROCESSING);
        processing.mcr = message;
        statusChanged?.Invoke(this, new UploadEventArgs(processing));
    }

    /// <summary>
    /// When the args carry an owner result, logs a line before notifying listeners. For FAILED, the
    /// file name is joined with mcq, and the detail part appears only when mcp renders non-empty
    /// text.
    /// </summary>
    protected void RaiseStatus(UploadEventArgs args)
    {
        if (args.GetOwner() != null)
        {
            string description = ((args.GetOwner().mco == Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED) ? (args.FileName + StringResolver.ResolveString(-1736853839) + args.GetOwner().mcq) : args.FileName);
            string detail = (string.IsNullOrEmpty(args.GetOwner().mcp.ToText()) ? string.Empty : (StringResolver.ResolveString(-1736887463) + args.GetOwner().mcp.ToText()));
            Logger.Info(string.Format(StringResolver.ResolveString(-1736887536), description, args.GetOwner().mco, detail));
        }

        statusChanged?.Invoke(this, args);
    }

    protected void RaiseProgress(ExportRecord2 record)
    {
        progressChanged?.Invoke(this, record);
    }

    /// <summary>
    /// Counts the request items whose key is absent from GetExistingSheets and compares that count
    /// with the rank and slot of the sync options. GetSyncOptions must be non-null, which
    /// ValidateBeforeUpload checks before calling here.
    /// </summary>
    private static bool ExceedsLimit(ExportRequest request, out Messages.ExportMessageArgs error)
    {
        ViewOptions options = request.GetSyncOptions();
        // Item keys come from GetNativeFileGuid() when the selection is locked, otherwise from tln. They must
        // match the keys used by GetExistingSheets() for the count to be right.
        List<string> keys = ((!PluginSession.IsSelectionLocked()) ? request.tgh.tnx.Select((DrawingUploadItem item) => item.tln).ToList() : request.tgh.tnx.Select((DrawingUploadItem item) => item.GetNativeFileGuid()).ToList());
        int missingCount = keys.Count((string key) => !request.tgh.GetExistingSheets().ContainsKey(key));
        // Appears only in the message text and plays no part in the comparison.
        int existingCount = request.tgh.GetExistingSheets().Count;
        error = new Messages.ExportMessageArgs(string.Empty, Array.Empty<object>());
        // A rank of zero or less means no limit. Otherwise the new items plus the slot value must
        // not exceed the rank. Example: rank 10, slot 7, 4 new items gives 10 < 11, so the limit
        // is exceeded. Items already present in GetExistingSheets() do not count.
        if (options.GetRank() > 0 && options.GetRank() < missingCount + options.GetSlot())
        {
            error = Messages.BatchLimitExceeded(options.GetRank(), options.GetSlot(), existingCount, missingCount);
            return true;
        }

        return false;
    }

    /// <summary>
    /// With the selection locked, bca combines the repository, a plan exporter and the request;
    /// otherwise, UploadExporter works from the repository alone.
    /// </summary>
    private ExportServiceBase CreateExportService(ExportRequest request)
    {
        IProjectRepository repository = PluginSession.GetOrCreateContext().GetProjectService();
        if (PluginSession.IsSelectionLocked())
        {
            IPlanExporter planExporter = CreatePlanExporter();
            return new bca(repository, planExporter, request);
        }

        return new UploadExporter(repository);
    }

    /// <summary>
    /// A selected site picks ajp with the active program; otherwise, gt is built from the request
    /// context. Both values come from the shared session context.
    /// </summary>
    private static IPlanExporter CreatePlanExporter()
    {
        if (PluginSession.IsSiteSelected())
        {
            return new ajp(PluginSession.GetOrCreateContext().GetActiveProgram());
        }

        return new gt(PluginSession.GetOrCreateContext().GetRequestContext());
    }

    /// <summary>
    /// When ojq has entries, asks the user once and lists the ojq values. The default btk answer
    /// reports each pending key with hok and Succeeded(false), then returns null so the upload goes
    /// on. Any other answer marks each key FAILED and returns a FAILED result with hny.
    /// </summary>
    private UploadResult ConfirmPendingFiles()
    {
        if (batch.ojq == null || batch.ojq.Count == 0)
        {
            return null;
        }

        btk? choice = MessageBoxService.PromptChoice(StringResolver.ResolveString(-1736862349), Messages.hnz.Render(), Messages.FilesAlreadyExist(string.Join(StringResolver.ResolveString(-1736887642), batch.ojq.Values)).Render());
        // choice is nullable, so a null answer does not equal default(btk) and falls through to
        // the FAILED branch below.
        if (choice == default(btk))
        {
            foreach (KeyValuePair<string, string> pending in batch.ojq)
            {
                RaiseProgress(ExportRecord2.Create(Messages.hok, pending.Key, StringResolver.ResolveString(-1736887623)));
                RaiseStatus(new UploadEventArgs(UploadResult.Succeeded(false), pending.Key));
            }

            return null;
        }

        foreach (KeyValuePair<string, string> pending in batch.ojq)
        {
            RaiseProgress(ExportRecord2.Create(new Messages.ExportMessageArgs(string.Empty, Array.Empty<object>()), pending.Key, StringResolver.ResolveString(-1736887623)));
            RaiseStatus(new UploadEventArgs(UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, Messages.hok), pending.Key));
        }

        return UploadResult.CreateWithFlag(Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus.FAILED, Messages.hny);
    }

    private Calbedex.Plugins.Core.RPC.ValidationResult ValidateOnServer(ExportRequest request, List<string> fileIds)
    {
        CadProgramConnectionBase client = CreateUploadClient(request);
        return client.gat(request.dje_q4JEG5QXL27CHZ99EJS8LNMFQ4W_dortatix(), fileIds, request.tgg.tdu.tka);
    }

    /// <summary>
    /// Returns (id, null) on success and (null, message) on any exception, so callers test Item2.
    /// For client and auth RPC errors, the exception message is appended to the text; other
    /// exceptions get a fixed text. All of them are logged with their type.
    /// </summary>
    private Tuple<EntityId?, string> CreateUploadLog(ExportRequest request, string logText)
    {
        try {
            EntityId? uploadLogId = CreateUploadClient(request).GetProject(logText);
            return new Tuple<EntityId?, string>(uploadLogId, null);
        }
        catch (Exception exception) {
            string errorMessage;
            if (exception is CadProgramConnectionBase.RpcClientError || exception is CadProgramConnectionBase.RpcAuthError)
            {
                errorMessage = StringResolver.ResolveString(-1736887676) + exception.Message;
            }
            else
            {
                errorMessage = StringResolver.ResolveString(-1736887554);
            }

            Logger.Error(string.Format(StringResolver.ResolveString(-1736887408), exception.GetType()), exception);
            return new Tuple<EntityId?, string>(null, errorMessage);
        }
    }

    /// <summary>
    /// Gives Dispatcher2.Run a private target that forwards to the overridable OnFinished.
    /// </summary>
    private void InvokeFinished()
    {
        OnFinished();
    }
}
