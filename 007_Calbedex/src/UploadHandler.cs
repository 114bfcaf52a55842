/*
 * Base class for handlers that upload one kind of item to a project repository and report progress
 * through two events. Subclasses supply the create, update, delete, move and link operations. The
 * base class holds one UploadSession per handler: session.ofq holds the records to send and
 * session.ofp holds deletions awaiting confirmation. The shown checks run in a fixed order: scope
 * and drawing limits first, then the repository save and parent-id resolution, then package
 * validation, version stamping and manifest validation. The build step ends with Cleanup, which
 * resets the session. Status and message raising call the delegates directly, so listeners must be
 * registered first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FluentValidation.Results;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.Validation.VersionValidation;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;

/// <summary>
/// T is constrained to UploadItem, so the private helpers can take any UploadItem, while subclass
/// operations receive the concrete item type.
/// </summary>
internal abstract class UploadHandler<T> where T : UploadItem
{
    /// <summary>
    /// This value and cadVersion are passed to every session record's Export in ApplyVersion.
    /// </summary>
    private readonly string revitVersion;
    protected readonly CADVersion cadVersion;
    /// <summary>
    /// The session is created once in the constructor and reused across uploads; Cleanup resets it
    /// rather than replacing it.
    /// </summary>
    protected readonly UploadSession session;
    /// <summary>
    /// These are backing delegates for the status and message notifications, changed only through
    /// the compare-and-swap add and remove methods below.
    /// </summary>
    private EventHandler<ExportStatusEventArgs> statusChanged;
    private EventHandler<Binding> messageReceived;
    /// <summary>
    /// Subclasses implement these per-item operations; the base class only coordinates validation,
    /// notification and cleanup around them.
    /// </summary>
    public abstract ExportReport CreateItem(DataRecord record, T item, IfcUploadContext context, PluginBuildingData building);
    public abstract ExportReport CreateNamedItem(DataRecord record, T item, string configuration, IfcUploadContext context, PluginBuildingData building);
    public abstract void UpdateItem(DataRecord record, T item, IfcUploadContext context, PluginBuildingData building);
    public abstract List<PluginState> GetFormats();
    public abstract void DeleteItem(DataRecord record, T item, IfcUploadContext context);
    public abstract void MoveItem(DataRecord record, T item, IfcUploadContext context, PluginBuildingData building);
    public abstract void LinkItem(DataRecord record, T item, IfcUploadContext context, PluginBuildingData building);
    public abstract ExportReport CreateSubItem(DataRecord record, T item, SheetItem sheet, PluginBuildingData building);
    public abstract void DeleteSubItem(DataRecord record, T item, SheetItem sheet);
    protected UploadHandler(CADVersion cadVersion, string revitVersion)
    {
        this.revitVersion = revitVersion;
        this.cadVersion = cadVersion;
        session = new UploadSession();
    }
    /// <summary>
    /// This is a lock-free add. It reads the current delegate, builds a combined one and stores it
    /// only if the field still holds the value that was read. Otherwise it retries with the newer
    /// value. If two threads add at once, one exchange fails and that thread repeats with a list
    /// that already holds the other handler, so neither handler is lost.
    /// </summary>
    public void AddStatusListener(EventHandler<ExportStatusEventArgs> handler)
    {
        EventHandler<ExportStatusEventArgs> current = statusChanged;
        EventHandler<ExportStatusEventArgs> previous;
        do
        {
            previous = current;
            var combined = (EventHandler<ExportStatusEventArgs>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref statusChanged, combined, previous);
        } while (current != previous);
    }
    /// <summary>
    /// Delegate.Remove drops the last matching entry. If the handler is absent, the same list comes
    /// back and the exchange succeeds without any change. Removing the only handler leaves the
    /// field null.
    /// </summary>
    public void RemoveStatusListener(EventHandler<ExportStatusEventArgs> handler)
    {
        EventHandler<ExportStatusEventArgs> current = statusChanged;
        EventHandler<ExportStatusEventArgs> previous;
        do
        {
            previous = current;
            var remaining = (EventHandler<ExportStatusEventArgs>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref statusChanged, remaining, previous);
        } while (current != previous);
    }
    /// <summary>
    /// This uses the same compare-and-swap pattern as AddStatusListener, applied to the message
    /// delegate.
    /// </summary>
    public void AddMessageListener(EventHandler<Binding> handler)
    {
        EventHandler<Binding> current = messageReceived;
        EventHandler<Binding> previous;
        do
        {
            previous = current;
            var combined = (EventHandler<Binding>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref messageReceived, combined, previous);
        } while (current != previous);
    }
    /// <summary>
    /// This uses the same compare-and-swap pattern as RemoveStatusListener, applied to the message
    /// delegate.
    /// </summary>
    public void RemoveMessageListener(EventHandler<Binding> handler)
    {
        EventHandler<Binding> current = messageReceived;
        EventHandler<Binding> previous;
        do
        {
            previous = current;
            var remaining = (EventHandler<Binding>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref messageReceived, remaining, previous);
        } while (current != previous);
    }
    /// <summary>
    /// This is an overridable hook that does nothing by default.
    /// </summary>
    public virtual void Prepare(T item)
    {
    }
    /// <summary>
    /// Cleanup runs this hook on the UI dispatcher, so overrides may touch UI-bound objects.
    /// </summary>
    protected virtual void ReleaseResources()
    {
    }
    /// <summary>
    /// By default this returns null, which these helpers treat as "no problem found".
    /// </summary>
    protected virtual ExportReport CheckItem(T item)
    {
        return null;
    }
    /// <summary>
    /// Regression projects are refused before prerequisites are checked. In either refusal, the out
    /// message carries the reason and the method returns false.
    /// </summary>
    private bool CanStart(UploadItem item, out MessageFactory.FormattedMessage message)
    {
        message = new MessageFactory.FormattedMessage(string.Empty, Array.Empty<object>());
        if (item.ProjectContext.IsRegression())
        {
            message = MessageFactory.teg;
            Logger.LogDebug(message.ToDisplayText(), null);
            return false;
        }
        if (!CheckPrerequisites(out message))
        {
            Logger.LogInfo(string.Format(ResourceStringLoader.LookupString(1372559901), message), null);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Each record is validated separately. A failing result raises at most one FAILED status,
    /// built from the first error message that TryExtractMatch accepts. The return value reflects
    /// every failure, including results that produced no status.
    /// </summary>
    private bool ValidateFiles(
        List<DataRecord> exportFiles,
        ValidatorBase<DataRecord> validator)
    {
        ArgumentGuards.ThrowIfNull(validator, ResourceStringLoader.LookupString(1372560849), ResourceStringLoader.LookupString(1372560833));
        List<ValidationResult> validationResults = ValidationExtensions2.ValidateEach(validator, exportFiles);
        foreach (var validationResult in validationResults)
        {
            if (!validationResult.IsValid)
            {
                string errorMessage = null;
                foreach (var failure in validationResult.Errors)
                {
                    // The first extractable message wins; any later errors of the same result are
                    // not reported.
                    if (AppUtilities.TryExtractMatch(failure.ErrorMessage, ref errorMessage))
                    {
                        break;
                    }
                }
                // If no error message could be extracted, no status is raised, but the record
                // still counts as failed in the return value.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    var settingsErrorExportStatus = ExportReport.Build(ExportStatus.FAILED,
                        MessageFactory.CompositeFromArray(new MessageFactory.IMessage[] { MessageFactory.teu, MessageFactory.tdf }),
                        false, string.Empty);
                    RaiseStatus(new ExportStatusEventArgs(
                        settingsErrorExportStatus,
                        errorMessage,
                        string.Empty));
                }
            }
        }
        return !ValidationExtensions2.HasFailures(validationResults);
    }
    /// <summary>
    /// Subclasses override this to block an upload and give a reason; the default allows everything
    /// with an empty message.
    /// </summary>
    protected virtual bool CheckPrerequisites(out MessageFactory.FormattedMessage message)
    {
        message = new MessageFactory.FormattedMessage(string.Empty, Array.Empty<object>());
        return true;
    }
    /// <summary>
    /// The record's uzq key is replaced by the matching entry in item.namesByKey. If the key is
    /// missing, TryGetValue yields null, so uzq becomes null rather than keeping the old key.
    /// </summary>
    private void ReplaceUserKey(DataRecord exportFile, UploadItem item)
    {
        if (exportFile.Project.uzq == null)
        {
            return;
        }
        string key = exportFile.Project.uzq;
        string newValue;
        item.namesByKey.TryGetValue(key, out newValue);
        exportFile.Project.uzq = newValue;
        Logger.LogDebug(ResourceStringLoader.LookupString(1372560413) + key + ResourceStringLoader.LookupString(1372561379) + newValue + ResourceStringLoader.LookupString(1372561390) + exportFile.Project.uzp, null);
    }
    /// <summary>
    /// The order matters here. An empty session is rejected first. Package validation runs on the
    /// records as they are, and only then are versions stamped. Manifest validation comes last, so
    /// it sees the records after Export has applied the CAD and Revit versions.
    /// </summary>
    private bool ValidateSession(UploadItem item)
    {
        if (session.ofq.Count <= 0)
        {
            Logger.LogFatal(ResourceStringLoader.LookupString(1372561357), null);
            return false;
        }
        if (!ValidateFiles(session.ofq, new PackageValidator()))
        {
            Logger.LogFatal(ResourceStringLoader.LookupString(1372561295), null);
            return false;
        }
        ApplyVersion();
        if (!ValidateFiles(session.ofq, new ManifestValidator()))
        {
            Logger.LogFatal(ResourceStringLoader.LookupString(1372561227), null);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Each session record is stamped in place with both version values.
    /// </summary>
    private void ApplyVersion()
    {
        foreach (var exportFile in session.ofq)
        {
            exportFile.Export(cadVersion, revitVersion);
        }
    }
    /// <summary>
    /// A null return means the item may proceed, and a report means it failed. Items without a
    /// scope selection fail, and so do items over the drawing limit. Unlocked items pass right
    /// after the range check. A locked item with no ProjectPhase is logged but still passes.
    /// </summary>
    private ExportReport PrepareUpload(UploadItem item)
    {
        if (item.ScopeSelection() == null)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372561111) + Environment.NewLine +
                ResourceStringLoader.LookupString(1372561098), null);
            return ExportReport.Build(ExportStatus.FAILED, MessageFactory.tde, false, string.Empty);
        }
        MessageFactory.FormattedMessage rangeMessage;
        if (ExceedsRange(item, out rangeMessage))
        {
            return ExportReport.Build(ExportStatus.FAILED, rangeMessage, false, string.Empty);
        }
        if (!item.IsLocked())
        {
            return null;
        }
        if (item.ProjectPhase == null)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372561065), null);
            return null;
        }
        Logger.LogInfo(ResourceStringLoader.LookupString(1372560967), null);
        var statusResult = ValidateItems(item);
        if (!object.ReferenceEquals(statusResult, ExportReport.Create(false, string.Empty, null)))
        {
            return statusResult;
        }
        // The parent id is resolved only when the item has none yet, and a resolution error
        // becomes a FAILED report.
        EntityId? parentId = item.ParentId();
        if (parentId.HasValue)
        {
            return null;
        }
        var parentResult = ResolveParentId(item, item.Identifier());
        if (parentResult.Item2 != null)
        {
            return ExportReport.Build(ExportStatus.FAILED, new MessageFactory.FormattedMessage(parentResult.Item2, Array.Empty<object>()),
                false, string.Empty);
        }
        item.SetParentId(parentResult.Item1);
        return null;
    }
    /// <summary>
    /// The item's records are mapped and saved to the repository. A returned failure is expanded
    /// into one FAILED status per issue error and one message per issue tag. The method fails when
    /// the failure has a non-empty name or any issue has errors. Tags alone only produce messages.
    /// Afterwards, a missing parent id is created through ResolveParentId and stored on the item.
    /// </summary>
    private ExportReport ValidateItems(UploadItem item)
    {
        IProjectRepository repository = FeatureFlags.GetClient().GetProjectRepository();
        List<FileRecord2> files = item.GetAllItems();
        List<ItemDto> items = MapItems(files);
        ExportFailure failure = repository.SaveItems(item.StartNumber, items);
        if (failure != null)
        {
            // A non-empty summary alone counts as a failure, even with an empty issue list.
            bool hasFailure = !EnumHelpers.IsNullOrEmpty<char>(failure.GetName());
            // The repository's own summary is used when present; otherwise a generic message is
            // used.
            MessageFactory.IMessage summary = hasFailure ? (MessageFactory.FormattedMessage)failure.GetName() : MessageFactory.teu;
            if (failure.GetItems().Any())
            {
                foreach (ExportIssue issue in failure.GetItems())
                {
                    // Issues refer to records by building model id, so this maps the id back to
                    // the record's native file GUID for display.
                    string fileName = GetFileName(files, issue.GetId());
                    if (issue.GetNames().Any())
                    {
                        hasFailure = true;
                        foreach (string error in issue.GetNames())
                        {
                            RaiseStatus(new ExportStatusEventArgs(
                                ExportReport.Build(ExportStatus.FAILED, new MessageFactory.FormattedMessage(error, Array.Empty<object>()), false, string.Empty),
                                fileName,
                                string.Empty));
                        }
                    }
                    // Tags are reported as messages and never set hasFailure.
                    foreach (string warning in issue.GetTags())
                    {
                        RaiseMessage(Binding.Create(new MessageFactory.FormattedMessage(warning, Array.Empty<object>()), fileName, ResourceStringLoader.LookupString(1372560956)));
                    }
                }
            }
            if (hasFailure)
            {
                return ExportReport.Build(ExportStatus.FAILED, summary, false, string.Empty);
            }
        }
        EntityId? parentId = item.ParentId();
        if (parentId.HasValue)
        {
            return null;
        }
        var parentResult = ResolveParentId(item, item.Identifier());
        if (parentResult.Item2 != null)
        {
            return ExportReport.Build(ExportStatus.FAILED, new MessageFactory.FormattedMessage(parentResult.Item2, Array.Empty<object>()),
                false, string.Empty);
        }
        item.SetParentId(parentResult.Item1);
        return null;
    }
    /// <summary>
    /// Each record becomes one ItemDto. A null Deadline is sent as -1, so a record with no deadline
    /// gets Total = -1.
    /// </summary>
    private List<ItemDto> MapItems(List<FileRecord2> files)
    {
        return files.Select(file =>
        {
            var model = new ItemDto();
            model.SetFileName(file.uoj.Name);
            EntityId? deadline = file.uoj.Deadline;
            model.SetTotal((long)(deadline ?? (EntityId)(-1L)));
            model.SetIsComplete(file.uoj.GetIsArchived());
            model.SetPosition(file.GetBuildingModelId());
            model.SetFiles(MapMetadata(file.uoj));
            return model;
        }).ToList();
    }
    /// <summary>
    /// A null filter yields an empty list, and null entries in the copied items are skipped, so the
    /// result never contains nulls.
    /// </summary>
    private static List<ItemMetadata> MapMetadata(CadBoxFilter filter)
    {
        var models = new List<ItemMetadata>();
        if (filter == null)
        {
            return new List<ItemMetadata>();
        }

        foreach (IDisplayInfo info in filter.CopyItems())
        {
            if (info == null)
            {
                continue;
            }

            var model = new ItemMetadata();
            model.SetItemId((long)info.GetUser());
            model.SetProperties(info.GetKeyValue());
            model.SetModifiedDate(info.GetLastSyncDate());
            model.SetTitle(info.GetDisplayName());
            models.Add(model);
        }
        return models;
    }
    /// <summary>
    /// Progress is announced before the build. Any exception from the build becomes a
    /// CONNECTION_ERROR report instead of propagating. The finally block runs Cleanup on every
    /// path, so the session is emptied whether the build succeeded, failed or threw.
    /// </summary>
    public virtual ExportReport GetExportResult(UploadItem item, ScoreCalculator calculator)
    {
        ExportReport statusResult = default;
        IResultBuilder builder = new ExportUploader(FeatureFlags.GetClient().GetApi(), item);
        try
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372539271), null);
            NotifyProcessing(MessageFactory.thw, calculator.ScoreFor((CellKind)8));
            statusResult = builder.Build(item, session.ofq);
        }
        catch (Exception ex)
        {
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372560915), ex.GetType()), ex);
            statusResult = ExportReport.Build(ExportStatus.CONNECTION_ERROR,
                MessageFactory.CompositeFromArray(new MessageFactory.IMessage[] { MessageFactory.tev, MessageFactory.tdf }),
                false,
                string.Empty);
        }
        finally
        {
            Cleanup();
        }

        return statusResult;
    }
    /// <summary>
    /// The first record whose building model id matches is used. If none matches, or its GUID is
    /// null, an empty string is returned.
    /// </summary>
    private static string GetFileName(List<FileRecord2> files, long id)
    {
        var description = files
            .FirstOrDefault(file => file.GetBuildingModelId() == id)
            ?.GetNativeFileGuid();

        return description ?? string.Empty;
    }
    /// <summary>
    /// The session is reset first, then listeners get a PROCESSING status with an empty message and
    /// a null index, which clears the progress text. Resource release is last and runs on the UI
    /// dispatcher.
    /// </summary>
    public void Cleanup()
    {
        session.Reset();
        NotifyProcessing(new MessageFactory.FormattedMessage(string.Empty, Array.Empty<object>()), null);
        UiDispatcher.Invoke(new Action(ReleaseResources), null);
    }
    /// <summary>
    /// The message and the optional index are wrapped in an ItemReference carried as the payload of
    /// a PROCESSING report. The delegate is invoked directly, so at least one status listener must
    /// be registered.
    /// </summary>
    protected void NotifyProcessing(MessageFactory.IMessage message, int? fileIndex)
    {
        var reference = new ItemReference
        {
            Source = message,
            Index = fileIndex
        };
        var exportProcessResult = ExportReport.CreateFromPayload(ExportStatus.PROCESSING, reference);
        statusChanged.Invoke(this, new ExportStatusEventArgs(exportProcessResult, string.Empty, string.Empty));
    }
    /// <summary>
    /// Every status with a result is logged. A FAILED status has the result's message appended, and
    /// the source text is added only when non-empty. The event is then forwarded unchanged; a null
    /// result skips logging but is still forwarded.
    /// </summary>
    protected void RaiseStatus(ExportStatusEventArgs e)
    {
        if (e.GetResult() != null)
        {
            string errorMessage = e.GetResult().Status == ExportStatus.FAILED
                ? e.GetMessage() + ResourceStringLoader.LookupString(1372535064) + e.GetResult().Message
                : e.GetMessage();
            string details = e.GetResult().Source?.ToDisplayText();
            Logger.LogInfo(string.Format(ResourceStringLoader.LookupString(1372557786),
                errorMessage,
                e.GetResult().Status,
                !string.IsNullOrEmpty(details) ? ResourceStringLoader.LookupString(1372557713) + e.GetResult().Source.ToDisplayText() : string.Empty), null);
        }
        statusChanged.Invoke(this, e);
    }
    /// <summary>
    /// This is invoked directly like the status delegate, so a message listener must be registered
    /// before any message is raised.
    /// </summary>
    protected void RaiseMessage(Binding e)
    {
        messageReceived.Invoke(this, e);
    }
    /// <summary>
    /// Unmapped sheets are those whose DrawingExternalId has no label. The limit is exceeded when
    /// the maximum is positive and smaller than the unmapped count plus the drawings already used.
    /// For example, a maximum of 10, 7 used and 4 unmapped gives 11 &gt; 10, so it fails. A maximum
    /// of 0 or less disables the check, and the mapped count only feeds the message.
    /// </summary>
    private static bool ExceedsRange(UploadItem item, out MessageFactory.FormattedMessage message)
    {
        LayoutOptions range = item.ScopeSelection();
        int unmappedCount = item.ViewFilter.uwr
            .Select(sheet => sheet.DrawingExternalId)
            .ToList()
            .Count(key => !item.ViewFilter.GetLabels().ContainsKey(key));
        int mappedCount = item.ViewFilter.GetLabels().Count;
        message = new MessageFactory.FormattedMessage(string.Empty, Array.Empty<object>());
        if (range.GetMaxDrawings() > 0 && range.GetMaxDrawings() < unmappedCount + range.GetUsedDrawings())
        {
            message = MessageFactory.FromFourInts(range.GetMaxDrawings(), range.GetUsedDrawings(), mappedCount, unmappedCount);
            return true;
        }

        return false;
    }
    /// <summary>
    /// With no pending deletions this returns null at once. Otherwise a dialog lists the pending
    /// values.
    /// </summary>
    private ExportReport ConfirmDeletions()
    {
        if (session.ofp == null || session.ofp.Count == 0)
        {
            return null;
        }
        MessageBoxResult2? choice = DialogServiceProxy.ShowChoiceDialog(
            ResourceStringLoader.LookupString(1372527499),
            MessageFactory.tet.ToLocalizedText(),
            MessageFactory.FromStringOne(string.Join(ResourceStringLoader.LookupString(1372557700), session.ofp.Values)).ToLocalizedText(),
            MessageFactory.tic.ToDisplayText(),
            MessageFactory.tid.ToDisplayText());
        // Only a result equal to default(MessageBoxResult2) accepts the deletions. A null choice
        // or any other value falls through to the rejecting branch.
        if (choice.HasValue && choice.Value == default(MessageBoxResult2))
        {
            // On acceptance, each pending file gets a message and a non-failed status, and null
            // lets the upload continue.
            foreach (var file in session.ofp)
            {
                RaiseMessage(Binding.Create(MessageFactory.tfe, file.Key, ResourceStringLoader.LookupString(1372557681)));
                RaiseStatus(new ExportStatusEventArgs(ExportReport.Create(false, string.Empty, null), file.Key, string.Empty));
            }
            return null;
        }
        // On rejection, each pending file is marked FAILED, and the returned FAILED report stops
        // the upload.
        foreach (var file in session.ofp)
        {
            RaiseMessage(Binding.Create(new MessageFactory.FormattedMessage(string.Empty, Array.Empty<object>()), file.Key, ResourceStringLoader.LookupString(1372557681)));
            RaiseStatus(new ExportStatusEventArgs(ExportReport.Build(ExportStatus.FAILED, MessageFactory.tfe, false, string.Empty), file.Key, string.Empty));
        }
        return ExportReport.Build(ExportStatus.FAILED, MessageFactory.tes, false, string.Empty);
    }
    /// <summary>
    /// This creates the item in the repository under the phase's ura value and returns the new id
    /// with a null error. Exceptions from the creation are caught and returned as a null id with a
    /// message. Only InvalidSectionException and ProcessException include their own text; other
    /// exception types get a generic message.
    /// </summary>
    private static Tuple<EntityId?, string> ResolveParentId(UploadItem item, string identifier)
    {
        Tuple<EntityId?, string> result;
        try
        {
            // A null identifier is sent as an empty string.
            if (identifier == null)
            {
                identifier = string.Empty;
            }
            IProjectRepository repository = FeatureFlags.GetClient().GetProjectRepository();
            result = new Tuple<EntityId?, string>(repository.CreateItem(item.ProjectPhase.ura, identifier), null);
        }
        catch (Exception ex)
        {
            string errorMessage;
            if (ex is InvalidSectionException || ex is ProcessException)
            {
                errorMessage = ResourceStringLoader.LookupString(1372557670) + ex.Message;
            }
            else
            {
                errorMessage = ResourceStringLoader.LookupString(1372557644);
            }
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372560915), ex.GetType()), ex);
            result = new Tuple<EntityId?, string>(null, errorMessage);
        }
        return result;
    }
}
