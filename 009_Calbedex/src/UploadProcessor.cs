/*
 * Runs one upload of a CAD context in a fixed order. It loads and checks the context, then runs
 * pre-upload checks that can ask the project data source for rule results and create an
 * identifier. Next it builds one ExportPackage per model file and per related upload, calling the
 * abstract per-item hooks in a set order for each. The packages collect in the shared batch, are
 * validated, exported to the export location, validated again and, after an optional confirmation
 * of property changes, handed to the request builder. A non-null ExportResult2 from any step ends
 * the run, and Reset clears the batch and notifies subscribers both when preparation stops and
 * after the base Upload sends. Status and per-file messages reach subscribers through two delegate
 * fields updated by compare-and-swap loops.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;
using FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

/// <summary>
/// Base class containing common export logic, validation, and status reporting.
/// </summary>
internal abstract class UploadProcessor<T> where T : UploadContext
{
    #region Fields
    /// <summary>
    /// Represents the export location for elements in the current CAD document.
    /// </summary>
    readonly string exportLocation;

    /// <summary>
    /// Represents the version of the CAD platform used for the export.
    /// </summary>
    protected readonly Calbedex.Plugins.Core.Validation.VersionValidation.CADVersion cadVersion;

    /// <summary>
    /// Holds the packages and properties of the current upload.
    /// </summary>
    protected readonly SessionState batch;

    #endregion

    #region NOtifications
    /// <summary>
    /// Event raised to communicate export progress or status.
    /// </summary>
    EventHandler<StatusEventArgs> statusChanged;

    /// <summary>
    /// Event raised for file-wise export messages.
    /// </summary>
    EventHandler<FileEntry> messageReported;
    #endregion

    /// <summary>
    /// Exports a model file that has no IFC configuration into its package. A non-null result stops
    /// PrepareBatch and is returned from Process after Reset.
    /// </summary>
    public abstract ExportResult2 ProcessItem(ExportPackage doc, T element, PluginWebFileModel fileModel, PluginFileEntry fileEntry);
    /// <summary>
    /// Same role as ProcessItem, for a file whose GetIfcConfiguration is non-empty; that
    /// configuration string is passed on as it is.
    /// </summary>
    public abstract ExportResult2 ProcessItemNamed(ExportPackage doc, T element, string ifcConfiguration, PluginWebFileModel fileModel, PluginFileEntry fileEntry);

    /// <summary>
    /// Called only when file.GetIsProcessed() is true, and only after ProcessItem or
    /// ProcessItemNamed returned null for that file.
    /// </summary>
    public abstract void PrepareItem(ExportPackage doc, T element, PluginWebFileModel fileModel, PluginFileEntry fileEntry);

    /// <summary>
    /// Called once per model file; PrepareBatch wraps the returned settings in a RoomLevelMapper
    /// and attaches it to the file before the file is exported.
    /// </summary>
    public abstract List<PluginSettings> GetItemColumns();

    /// <summary>
    /// Called for every exported model file after the optional PrepareItem; FinishItem and then
    /// CleanupItem follow on the same package.
    /// </summary>
    public abstract void AddView3DItem(ExportPackage doc, T element, PluginWebFileModel fileModel);
    public abstract void FinishItem(ExportPackage doc, T element, PluginWebFileModel fileModel, PluginFileEntry fileEntry);
    /// <summary>
    /// Runs last among the hooks for a model file, before the package takes the entry's extents and
    /// the scorer counts a hit.
    /// </summary>
    public abstract void CleanupItem(ExportPackage doc, T element, PluginWebFileModel fileModel, PluginFileEntry fileEntry);

    /// <summary>
    /// Exports one related upload from context.Grouping into its package; a non-null result stops
    /// the run. If the package's Project is still null afterwards, the package is dropped from the
    /// batch and disposed.
    /// </summary>
    public abstract ExportResult2 ProcessRelatedItem(ExportPackage doc, T element, PluginFileUpload upload, PluginFileEntry fileEntry);

    /// <summary>
    /// Called only for related uploads whose package has a Project, after UpdatePlaceholderValue
    /// has replaced its LevelExternalId.
    /// </summary>
    public abstract void CompleteRelatedItem(ExportPackage doc, T element, PluginFileUpload upload);

    /// <summary>
    /// Represents a CAD export operation responsible for preparing, validating,
    /// and executing element exports to cloud storage.
    /// </summary>
    /// <param name="cadVersion">
    /// Target CAD version.
    /// </param>
    /// <param name="exportLocation">
    /// Export directory on the user's machine.
    /// </param>
    protected UploadProcessor(Calbedex.Plugins.Core.Validation.VersionValidation.CADVersion cadVersion, string exportLocation)
    {
        this.exportLocation = exportLocation;
        this.cadVersion = cadVersion;
        // Each processor owns one SessionState; Reset calls batch.Reset after every run, so the
        // same instance can process another context.
        batch = new SessionState();
    }

    /// <summary>
    /// Registers a subscriber to export progress or status updates.
    /// </summary>
    public void AddStatusChanged(EventHandler<StatusEventArgs> subscriber)
    {
        // Reads the current delegate, builds the combined list and publishes it only if the field
        // still holds what was read; otherwise it retries with the value that won.
        EventHandler<StatusEventArgs> current = statusChanged;
        EventHandler<StatusEventArgs> assumed;

        do
        {
            assumed = current;
            EventHandler<StatusEventArgs> updated = assumed + subscriber;
            // CompareExchange returns the value the field had before the call, which equals
            // assumed only when the swap took place; that ends the loop.
            current = System.Threading.Interlocked.CompareExchange(ref statusChanged, updated, assumed);
        }
        while (current != assumed);
    }

    /// <summary> 
    /// Removes a subscriber from export progress or status updates.
    /// </summary> 
    public void RemoveStatusChanged(EventHandler<StatusEventArgs> subscriber)
    {
        // Delegate.Remove returns the list unchanged when the subscriber is not in it, and null
        // when the last subscriber is removed.
        EventHandler<StatusEventArgs> current = statusChanged;
        EventHandler<StatusEventArgs> assumed;

        do
        {
            assumed = current;
            EventHandler<StatusEventArgs> updated =
                (EventHandler<StatusEventArgs>)Delegate.Remove(assumed, subscriber);
            current = System.Threading.Interlocked.CompareExchange(ref statusChanged, updated, assumed);
        }
        while (current != assumed);
    }

    /// <summary>
    /// Registers a subscriber to receive file-wise export messages.
    /// </summary>
    public void AddMessageReported(EventHandler<FileEntry> subscriber)
    {
        // Same compare-and-swap loop as AddStatusChanged, here for per-file message subscribers.
        EventHandler<FileEntry> current = messageReported;
        EventHandler<FileEntry> assumed;

        do
        {
            assumed = current;
            EventHandler<FileEntry> updated = assumed + subscriber;
            current = System.Threading.Interlocked.CompareExchange(ref messageReported, updated, assumed);
        }
        while (current != assumed);
    }

    /// <summary>
    /// Removes a subscriber from receiving file-wise export messages.
    /// </summary>
    public void RemoveMessageReported(EventHandler<FileEntry> subscriber)
    {
        EventHandler<FileEntry> current = messageReported;
        EventHandler<FileEntry> assumed;

        do
        {
            assumed = current;
            // On delegates, the minus operator calls Delegate.Remove, so this behaves as
            // RemoveStatusChanged does.
            EventHandler<FileEntry> updated = assumed - subscriber;
            current = System.Threading.Interlocked.CompareExchange(ref messageReported, updated, assumed);
        }
        while (current != assumed);
    }

    /// <summary>
    /// Hook called first in PrepareBatch, before GetItemResult and any check; the base does
    /// nothing.
    /// </summary>
    public virtual void OnItemLoaded(T element)
    {
    }

    /// <summary>
    /// Handles export finished logic 
    /// </summary>  
    protected virtual void OnUploadFinished()
    {

    }

    /// <returns>Null if no action is needed</returns>
    protected virtual ExportResult2 GetItemResult(T element)
    {
        // The base never stops the upload here; an override can return a result that ends
        // PrepareBatch before CanProceed runs.
        return null;
    }

    /// <summary>
    /// Runs the upload of the context: loads it, checks it, exports each model and drawing into a
    /// package of the batch, validates and exports the packages, and sends them. A check or step
    /// that gives a result stops the upload with that result, and the batch is cleared.
    /// </summary>
    public ExportResult2 Process(T context)
    {
        // The scorer is sized by the counts of model files and related uploads. PrepareBatch
        // records a hit per model file and a miss per related upload, and Upload reads the score
        // for the Upload stage.
        CodeScorer scorer = new CodeScorer(context.Result.Items.Count, context.Grouping.Items.Count);
        ExportResult2 result;
        try
        {
            result = PrepareBatch(context, scorer);
        }
        catch
        {
            // Clears the batch before rethrowing, so packages added before the exception do not
            // remain for the next run.
            Reset();
            throw;
        }

        if (result == null)
        {
            // Upload sends the batch and resets it in its own finally block.
            return Upload(context, scorer);
        }

        // A check or hook gave a stopping result: clear the batch and pass the result on.
        Reset();
        return result;
    }

    /// <returns>Null when the batch is ready to send.</returns>
    ExportResult2 PrepareBatch(T context, CodeScorer scorer)
    {
        OnItemLoaded(context);
        ExportResult2 result = GetItemResult(context);
        if (result != null)
        {
            return result;
        }

        // CanProceed fails on a regression header or on a refused TryValidateSettings; its reason
        // becomes the message of a FAILED result.
        if (!CanProceed(context, out MessageCatalog.FormattedMessage reason))
        {
            return ExportResult2.CreateWithFlag(ExportStatus.FAILED, reason, false, string.Empty);
        }

        result = RunPreUploadChecks(context);
        if (result != null)
        {
            return result;
        }

        foreach (PluginWebFileModel file in context.Result.Items)
        {
            // Each model file is expected to have an entry with its native GUID, because
            // AddPackage and the extents assignment read that entry's fields.
            PluginFileEntry entry = context.Entries.Find(e => e.Guid == file.GetNativeFileGuid());
            // The package joins batch.Handles before its export, so if the loop stops later, Reset
            // still finds it in the batch.
            ExportPackage package = AddPackage(context, entry);
            // The model's rooms by level go with it (the facility upload sends them), and its
            // record with the upload's identifier that the pre-upload checks set.
            file.SetMetadata(new RoomLevelMapper(GetItemColumns()));
            file.SetSource(new ElementRecord(context, file));
            // A file with an IFC configuration is exported with it.
            string ifcConfiguration = file.GetIfcConfiguration();
            result = string.IsNullOrEmpty(ifcConfiguration)
                ? ProcessItem(package, context, file, entry)
                : ProcessItemNamed(package, context, ifcConfiguration, file, entry);
            if (result != null)
            {
                return result;
            }

            // The rooms are exported only when the user chose them for the file (RoomsExport).
            if (file.GetIsProcessed())
            {
                PrepareItem(package, context, file, entry);
            }

            AddView3DItem(package, context, file);
            FinishItem(package, context, file, entry);
            CleanupItem(package, context, file, entry);
            package.ProjectOffset = entry.Extents;
            // A hit is counted only after every hook for the file ran without a stopping result.
            scorer.IncrementHits();
        }

        foreach (PluginFileUpload upload in context.Grouping.Items)
        {
            // Related uploads are matched to their model's entry by SourceModelGuid, so each of
            // their packages takes that entry's name, origin, rotation and extents.
            PluginFileEntry entry = context.Entries.Find(e => e.Guid == upload.SourceModelGuid);
            ExportPackage package = AddPackage(context, entry);
            upload.SetSource(new ElementRecord(context, upload));
            result = ProcessRelatedItem(package, context, upload, entry);
            if (result != null)
            {
                return result;
            }

            // The miss is counted as soon as ProcessRelatedItem succeeds, so a view dropped just
            // below still counts.
            scorer.IncrementMisses();
            // An empty view is left out (ProcessRelatedItem records it in the batch and sets no
            // viewport record); ConfirmPropertyChanges asks about it.
            if (package.Project == null)
            {
                // Removed from the batch before disposal, so validation and export never see the
                // disposed package.
                batch.Handles.Remove(package);
                package.Dispose();
                continue;
            }

            // Runs before CompleteRelatedItem, so that hook receives the package with the alias in
            // LevelExternalId.
            UpdatePlaceholderValue(package, context);
            CompleteRelatedItem(package, context, upload);
            package.ProjectOffset = entry.Extents;
        }

        // An empty batch and any validation failure give the same generic failure message.
        if (!PrepareAndValidate(context))
        {
            return ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.MessageTemplate048, false, string.Empty);
        }

        // A null from ConfirmPropertyChanges, when nothing was recorded or the user accepted, lets
        // Process go on to Upload.
        return ConfirmPropertyChanges();
    }

    /// <summary>
    /// Adds a package for one file of the model entry to the batch.
    /// </summary>
    ExportPackage AddPackage(UploadContext context, PluginFileEntry entry)
    {
        // Title and outputs come from the context, and the model-specific placement from the
        // entry; the entry's XML elements are appended after construction.
        ExportPackage package = new ExportPackage
        {
            ProjectTitle = context.SourceName,
            HouseModelName = entry.Name,
            ProjectOrigin = entry.Location,
            Angle = entry.Rotation,
            Annotations = context.outputs
        };
        package.ExtraElements.AddRange(entry.GetXmlElements());
        batch.Handles.Add(package);
        return package;
    }

    /// <summary>
    /// Sends the exported packages to the server.
    /// </summary>
    public virtual ExportResult2 Upload(UploadContext context, CodeScorer scorer)
    {
        ExportResult2 result;
        IRequestBuilder builder = new UploadExporter(StoreProvider.GetCurrentToolbar().GetDocument(), context);
        try
        {
            FileLogger.Debug(StringTable.kjf(1874116531), null);
            ReportProgress(MessageCatalog.MessageTemplate128, scorer.GetScore(UploadStage.Upload));
            // Any exception while the request is built and sent becomes a CONNECTION_ERROR result
            // with two messages, and does not propagate.
            result = builder.BuildRequest(context, batch.Handles);
        }
        catch (Exception ex)
        {
            FileLogger.Error(string.Format(StringTable.kjf(1874094043), ex.GetType()), ex);
            result = ExportResult2.CreateWithFlag(ExportStatus.CONNECTION_ERROR,
                MessageCatalog.CreateFromMessagesArray(new MessageCatalog.IMessage[] { MessageCatalog.MessageTemplate049, MessageCatalog.MessageTemplate007 }),
                false, string.Empty);
        }
        finally
        {
            // Runs whether sending succeeded or failed, so the batch is cleared and
            // OnUploadFinished is dispatched after every send attempt.
            Reset();
        }

        return result;
    }

    /// <summary>
    /// Clears the current upload and notifies subscribers.
    /// </summary>
    public void Reset()
    {
        batch.Reset();
        // An empty message with no progress value tells status subscribers that the run has ended.
        ReportProgress(new MessageCatalog.FormattedMessage(string.Empty, Array.Empty<object>()), null);
        ThreadHelper.Send(new Action(OnUploadFinished), null);
    }

    protected void ReportProgress(MessageCatalog.IMessage message, int? progress)
    {
        // The message and the scorer's value are wrapped as a PROCESSING result; a null Index
        // means there is no progress value.
        SelectionState2 state = new SelectionState2
        {
            Reference = message,
            Index = progress
        };
        ExportResult2 result = ExportResult2.CreateWithSettings(ExportStatus.PROCESSING, state);
        statusChanged.Invoke(this, new StatusEventArgs(result, string.Empty, string.Empty));
    }

    protected void ReportStatus(StatusEventArgs e)
    {
        // Only events with a target are logged. A FAILED target's own message is appended to the
        // event's message, and details are added when its Data renders to non-empty text. The
        // event is raised either way.
        if (e.GetTarget() != null)
        {
            string message = e.GetTarget().Status == ExportStatus.FAILED
                ? e.GetMessage() + StringTable.kjf(1874120500) + e.GetTarget().Message
                : e.GetMessage();
            string details = e.GetTarget().Data?.ToText();
            FileLogger.Info(string.Format(StringTable.kjf(1874093970), message, e.GetTarget().Status,
                !string.IsNullOrEmpty(details) ? StringTable.kjf(1874093913) + e.GetTarget().Data.ToText() : string.Empty), null);
        }

        statusChanged.Invoke(this, e);
    }

    protected void ReportMessage(FileEntry entry)
    {
        messageReported.Invoke(this, entry);
    }

    #region Helpers
    /// <summary>
    /// Checks whether the upload may proceed, and if not provides the reason.
    /// </summary>
    /// <param name="reason">Reason why the upload may not proceed.</param>
    /// <returns>True: if the upload may proceed, false: if not.</returns>
    bool CanProceed(UploadContext element, out MessageCatalog.FormattedMessage reason)
    {
        reason = new MessageCatalog.FormattedMessage(string.Empty, Array.Empty<object>());

        if (element.Header.IsRegression())
        {
            reason = MessageCatalog.MessageTemplate034;
            FileLogger.Debug(reason.ToText(), null);
            return false;
        }

        if (!TryValidateSettings(out reason))
        {
            FileLogger.Info(string.Format(StringTable.kjf(1874095053), reason), null);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Validates export requests for consistency and user input correctness.
    /// </summary>
    /// <param name="packages">List of packages to be validated.</param>
    /// <param name="validator">Validator instance used for validation rules.</param>
    /// <returns>True if validation succeeds, false otherwise.</returns>
    bool ValidatePackages(List<ExportPackage> packages, ValidatorBase<ExportPackage> validator)
    {
        ArgumentGuard.RequireNotNull(validator, StringTable.kjf(1874095001), StringTable.kjf(1874094985));
        List<ValidationResult> results = ValidatorExtensions.ValidateAll(validator, packages);

        foreach (ValidationResult result in results)
        {
            if (result.IsValid)
                continue;
            // The first error message from which TryExtractMatch takes an id names the package,
            // and the remaining errors of that result are skipped.
            string id = null;
            foreach (ValidationFailure error in result.Errors)
            {
                if (AppUtilities.TryExtractMatch(error.ErrorMessage, ref id))
                {
                    break;
                }
            }

            // A failed result with no extractable id raises no event, but it still makes the
            // return value below false.
            if (!string.IsNullOrEmpty(id))
            {
                var response = ExportResult2.CreateWithFlag(ExportStatus.FAILED,
                    MessageCatalog.CreateFromMessagesArray(new MessageCatalog.IMessage[] { MessageCatalog.MessageTemplate048, MessageCatalog.MessageTemplate007 }),
                    false, string.Empty);
                ReportStatus(new StatusEventArgs(response, id, string.Empty));
            }
        }

        // True only when no result in the list has failures.
        return !ValidatorExtensions.HasFailures(results);
    }

    /// <summary>
    /// Handles any "post validation" activities before export.
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    protected virtual bool TryValidateSettings(out MessageCatalog.FormattedMessage message)
    {
        // The base always allows the upload; an override refuses by returning false with a reason.
        message = new MessageCatalog.FormattedMessage(string.Empty, Array.Empty<object>());
        return true;
    }

    /// <summary>
    /// Replaces the package's placeholder value with its alias.
    /// </summary>
    void UpdatePlaceholderValue(ExportPackage element, UploadContext o)
    {
        // A package with no level id keeps it null and skips the alias lookup.
        if (element.Project.LevelExternalId == null)
        {
            return;
        }

        string key = element.Project.LevelExternalId;

        // When the key has no alias, TryGetValue sets value to null, so an unknown level id
        // becomes null and does not keep its placeholder.
        o.aliases.TryGetValue(key, out string value);

        element.Project.LevelExternalId = value;
        FileLogger.Debug(StringTable.kjf(1874094541) + key + StringTable.kjf(1874094571) + value + StringTable.kjf(1874094494) + element.Project.DrawingExternalId, null);
    }

    bool PrepareAndValidate(UploadContext element)
    {
        // A count is never negative, so this catches an empty batch, for example when there were
        // no model files and every related view was dropped.
        if (batch.Handles.Count <= 0)
        {
            FileLogger.Fatal(StringTable.kjf(1874094525), null);
            return false;
        }

        // Validation runs on both sides of ExportPackages: PackageFileValidator before the
        // packages are written to exportLocation, and ConfigFileValidator after.
        if (!ValidatePackages(
            batch.Handles,
            new PackageFileValidator()))
        {
            FileLogger.Fatal(StringTable.kjf(1874094463), null);
            return false;
        }

        ExportPackages();

        if (!ValidatePackages(
           batch.Handles,
           new ConfigFileValidator()))
        {
            FileLogger.Fatal(StringTable.kjf(1874094339), null);
            return false;
        }

        return true;
    }

    void ExportPackages()
    {
        // Each package in the batch is exported with this processor's CAD version and export
        // location.
        foreach (var e in batch.Handles)
            e.Export(cadVersion, exportLocation);
    }

    ExportResult2 RunPreUploadChecks(UploadContext context)
    {
        // Checked first because ExceedsLimit reads the drawing limits from this filter.
        if (context.GetFilter() == null)
        {
            FileLogger.Error(StringTable.kjf(1874094231) + Environment.NewLine + StringTable.kjf(1874094210), null);
            return ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.MessageTemplate006, false, string.Empty);
        }

        if (ExceedsLimit(context, out MessageCatalog.FormattedMessage errorMessage))
        {
            return ExportResult2.CreateWithFlag(ExportStatus.FAILED, errorMessage, false, string.Empty);
        }

        // When hidden items are not included, the server rule check and identifier creation are
        // skipped and the upload continues.
        if (!context.GetIncludeHidden())
        {
            return null;
        }

        // CreateIdentifier reads context.Options.Source, so without options the remaining checks
        // are skipped, and the missing options are only logged.
        if (context.Options == null)
        {
            FileLogger.Error(StringTable.kjf(1874094241), null);
            return null;
        }

        FileLogger.Info(StringTable.kjf(1874094087), null);

        ExportResult2 response = CheckServerRules(context);
        if (response != ExportResult2.CreateWithLimit(false, string.Empty, default))
        {
            return response;
        }

        // The identifier is created only once per context; a first value that is already set is
        // kept.
        Nullable<Identifier2> id = context.GetFirstValue();
        if (id.HasValue)
        {
            return null;
        }

        Tuple<Identifier2?, string> created = CreateIdentifier(context, context.GetKey());
        if (created.Item2 != null)
        {
            return ExportResult2.CreateWithFlag(ExportStatus.FAILED, new MessageCatalog.FormattedMessage(created.Item2, Array.Empty<object>()), false, string.Empty);
        }

        // Stored on the context, so the next call of GetFirstValue returns it and creation is
        // skipped.
        context.SetFirstValue(created.Item1);
        return null;
    }

    ExportResult2 CheckServerRules(UploadContext export)
    {
        // One ExportRequest per collected entry, together with the range start, goes to the
        // project data source, which answers with a group of per-file rule results.
        IProjectDataSource source = StoreProvider.GetCurrentToolbar().GetProjectData();
        List<UploadedFileBase> files = export.CollectEntries();
        List<ExportRequest> requests = ToExportRequests(files);
        ItemGroup group = source.GetPriorities(export.RangeStart, requests);

        if (group != null)
        {
            // A non-empty group name is itself a failure and becomes the message; otherwise
            // MessageTemplate048 is used if item errors below set failed.
            bool failed = !EnumHelpers.IsEmptyOrNull<char>(group.GetName());
            MessageCatalog.IMessage status = failed ? (MessageCatalog.FormattedMessage)group.GetName() : MessageCatalog.MessageTemplate048;

            if (group.GetItems().Any())
            {
                foreach (ViewFilterSettings item in group.GetItems())
                {
                    // The item id is compared with each file's building model id to find that
                    // file's native GUID; with no match the GUID is an empty string.
                    string guid = GetNativeFileGuid(files, item.GetId());
                    if (item.GetNames().Any())
                    {
                        // Any error name fails the whole check, and each one is reported as a
                        // FAILED status for its file. Tags are only reported as messages and do
                        // not fail the check.
                        failed = true;
                        foreach (string error in item.GetNames())
                        {
                            ReportStatus(new StatusEventArgs(
                                ExportResult2.CreateWithFlag(ExportStatus.FAILED, new MessageCatalog.FormattedMessage(error, Array.Empty<object>()), false, string.Empty),
                                guid, string.Empty));
                        }
                    }

                    foreach (string tag in item.GetTags())
                    {
                        ReportMessage(FileEntry.Create(new MessageCatalog.FormattedMessage(tag, Array.Empty<object>()), guid, StringTable.kjf(1874094124)));
                    }
                }
            }

            if (failed)
            {
                return ExportResult2.CreateWithFlag(ExportStatus.FAILED, status, false, string.Empty);
            }
        }

        // Same once-only identifier rule as in RunPreUploadChecks: an existing first value is
        // kept.
        Nullable<Identifier2> id = export.GetFirstValue();
        if (id.HasValue)
        {
            return null;
        }

        Tuple<Identifier2?, string> created = CreateIdentifier(export, export.GetKey());
        if (created.Item2 != null)
        {
            return ExportResult2.CreateWithFlag(ExportStatus.FAILED, new MessageCatalog.FormattedMessage(created.Item2, Array.Empty<object>()), false, string.Empty);
        }

        export.SetFirstValue(created.Item1);
        return null;
    }

    List<ExportRequest> ToExportRequests(List<UploadedFileBase> files)
    {
        return files.Select(file =>
        {
            ExportRequest request = new ExportRequest();
            request.SetFileName(file.Preview.Title);
            Identifier2? reviewDate = file.Preview.ReviewDate;
            // A missing review date is sent as -1; otherwise its value is cast to long.
            request.SetTotal(reviewDate.HasValue ? (long)reviewDate.Value : -1L);
            request.SetIsComplete(file.Preview.GetIsArchived());
            request.SetPosition(file.GetBuildingModelId());
            request.SetFiles(GetMetadataEntries(file.Preview));
            return request;
        }).ToList();
    }

    static List<MetadataEntry> GetMetadataEntries(BoxPropertyFilter filter)
    {
        List<MetadataEntry> entries = new List<MetadataEntry>();
        // A null preview gives an empty list, and null permissions inside it are skipped.
        if (filter == null)
        {
            return new List<MetadataEntry>();
        }

        foreach (IFileInfo permission in filter.GetPermissions())
        {
            if (permission == null)
            {
                continue;
            }

            MetadataEntry entry = new MetadataEntry();
            entry.SetNumericId((long)permission.GetSiteUserId());
            entry.SetKeyValue(permission.GetKeyValue());
            entry.SetTimestamp(permission.GetModifiedDate());
            entry.SetLabel(permission.GetFileName());
            entries.Add(entry);
        }

        return entries;
    }

    static string GetNativeFileGuid(List<UploadedFileBase> files, long id)
    {
        // When several files share a building model id, the first one wins.
        return files.FirstOrDefault(file => file.GetBuildingModelId() == id)?.GetNativeFileGuid() ?? string.Empty;
    }

    static bool ExceedsLimit(UploadContext context, out MessageCatalog.FormattedMessage errorMessage)
    {
        LayoutOptions filter = context.GetFilter();
        // Counts the related uploads whose DrawingExternalId is not in the change lookup; an id
        // that repeats among the uploads is counted once per upload.
        int missing = context.Grouping.Items
            .Select(upload => upload.DrawingExternalId)
            .ToList()
            .Count(key => !context.Grouping.GetChangeLookup().ContainsKey(key));
        int total = context.Grouping.GetChangeLookup().Count;

        errorMessage = new MessageCatalog.FormattedMessage(string.Empty, Array.Empty<object>());
        // Example: max 10, used 8 and 3 missing gives 10 < 11, so the limit is exceeded. A max of
        // 0 or less turns the check off.
        if (filter.GetMaxDrawings() > 0 && filter.GetMaxDrawings() < missing + filter.GetUsedDrawings())
        {
            // The message carries the max, the used count, the lookup total and the missing count,
            // in that order.
            errorMessage = MessageCatalog.CreateFromFourInts(filter.GetMaxDrawings(), filter.GetUsedDrawings(), total, missing);
            return true;
        }

        return false;
    }

    ExportResult2 ConfirmPropertyChanges()
    {
        // With no recorded properties there is nothing to confirm, and the upload goes on.
        if (batch.Properties == null || batch.Properties.Count == 0)
        {
            return null;
        }

        MessageBoxResult2? choice = MessageBoxService.QueryChoice(
            StringTable.kjf(1874128295),
            MessageCatalog.MessageTemplate047.Render(),
            MessageCatalog.CreateFromStringA(string.Join(StringTable.kjf(1874093892), batch.Properties.Values)).Render(),
            MessageCatalog.MessageTemplate134.ToText(),
            MessageCatalog.MessageTemplate135.ToText());

        // Only an explicit Yes accepts; any other choice, or a dismissed box that gives null,
        // cancels.
        if (choice.HasValue && choice.Value == MessageBoxResult2.Yes)
        {
            foreach (KeyValuePair<string, string> property in batch.Properties)
            {
                // On acceptance, each property's file gets MessageTemplate058 as a message and a
                // status that is not FAILED.
                ReportMessage(FileEntry.Create(MessageCatalog.MessageTemplate058, property.Key, StringTable.kjf(1874093945)));
                ReportStatus(new StatusEventArgs(ExportResult2.CreateWithLimit(false, string.Empty, default), property.Key, string.Empty));
            }

            return null;
        }

        // On refusal, each file gets an empty message and a FAILED status, and the whole upload
        // stops with MessageTemplate046.
        foreach (KeyValuePair<string, string> property in batch.Properties)
        {
            ReportMessage(FileEntry.Create(new MessageCatalog.FormattedMessage(string.Empty, Array.Empty<object>()), property.Key, StringTable.kjf(1874093945)));
            ReportStatus(new StatusEventArgs(ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.MessageTemplate058, false, string.Empty), property.Key, string.Empty));
        }

        return ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.MessageTemplate046, false, string.Empty);
    }

    static Tuple<Identifier2?, string> CreateIdentifier(UploadContext context, string key)
    {
        try
        {
            // A null key is sent as an empty string.
            if (key == null)
            {
                key = string.Empty;
            }

            IProjectDataSource source = StoreProvider.GetCurrentToolbar().GetProjectData();
            // On success the tuple holds the created identifier and a null error; callers test
            // Item2 to detect failure.
            return new Tuple<Identifier2?, string>(source.CreateIssue(context.Options.Source, key), null);
        }
        catch (Exception ex)
        {
            string error;
            // The two client input exceptions put their own message into the returned error, while
            // any other exception gets a fixed error text. Every exception is logged and none
            // propagates.
            if (ex is Calbedex.Plugins.Core.Client.Shared.Exceptions.InvalidUserInputException || ex is Calbedex.Plugins.Core.Client.Shared.Exceptions.InvalidInputException)
            {
                error = StringTable.kjf(1874093926) + ex.Message;
            }
            else
            {
                error = StringTable.kjf(1874093884);
            }

            FileLogger.Error(string.Format(StringTable.kjf(1874094043), ex.GetType()), ex);
            return new Tuple<Identifier2?, string>(null, error);
        }
    }
    #endregion
}
