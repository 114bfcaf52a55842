/*
 * Builds an export request by grouping the given packages and then running a fixed chain of
 * validations and remote calls over those groups. The chain reserves an upload slot identifier for
 * each file entry, uploads the files that need it, rewrites level identifiers from mapped entries,
 * creates folders for owners and items, and hands the groups to the context's source for
 * conversion. Every step mutates the same group objects in place, so later steps read what earlier
 * ones wrote: uploads use the reserved slots, and folder creation sends documents whose levels
 * were already remapped. The first failing step stops the chain, and its ExportResult is turned
 * into an ExportResult2. Revision, range end and the hidden-item flag are captured once at
 * construction and shared by all steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Exceptions;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using static MessageCatalog;

/// <summary>
/// Each remote step returns an ExportResult. Exceptions inside a step are caught there and mapped
/// by HandleException, so BuildRequest only needs to check the returned status.
/// </summary>
internal sealed class UploadExporter : IRequestBuilder
{
    private readonly IProjectApiService projectApiService;
    private readonly FileTransferService fileTransferService;
    /// <summary>
    /// Upper bound passed to GetMappedEntries when level mappings are fetched.
    /// </summary>
    private readonly long rangeEnd;
    /// <summary>
    /// Revision passed to GetDisciplineNames when slot identifiers are reserved.
    /// </summary>
    private readonly long revision;
    /// <summary>
    /// Passed to the four item and owner validators; here it also picks the model-type text for the
    /// constructor's log line.
    /// </summary>
    private readonly bool includeHidden;

    /// <summary>
    /// Revision, range end and the hidden flag are read from this context once. BuildRequest reads
    /// outputs and source from whatever context it is given later.
    /// </summary>
    public UploadExporter(IProjectApiService projectApiService, UploadContext uploadContext)
    {
        this.projectApiService = projectApiService;
        this.rangeEnd = uploadContext.RangeEnd;
        this.revision = uploadContext.GetRevision();
        // One transfer service, on the release track's endpoint with a twenty-minute timeout, is
        // shared by every file upload in this exporter's lifetime.
        this.fileTransferService = new FileTransferService(uploadContext.Header.CurrentTrack.GetEndpoint(), TimeSpan.FromMinutes(20));
        this.includeHidden = uploadContext.GetIncludeHidden();

        // modelType is used only in the log line below.
        string modelType = includeHidden ? StringTable.Get(1874092824) : StringTable.Get(1874092897);

        FileLogger.Info(StringTable.Get(1874092812) + modelType + StringTable.Get(1874128287), null);
    }

    /// <summary>
    /// The order is required. Slots must be reserved before UploadFiles reads UploadSlotGuid.
    /// Mappings must be applied before CreateItemFolders sends the same Document objects. Each
    /// validation sits after the step whose output it inspects.
    /// </summary>
    public ExportResult2 BuildRequest(UploadContext uploadContext, List<ExportPackage> packages)
    {
        ExportResult uploadCallResult;

        FileLogger.Info(StringTable.Get(1874092840), null);

        FileLogger.Debug(string.Format(StringTable.Get(1874092737), packages.Count), null);

        List<ItemGroup2> groups = ExportItemBuilder.Build(uploadContext, packages);
        // ValidateItems and ValidateFileRecords run outside the try block, so an exception from
        // them reaches the caller unmapped.
        if (!ValidateItems(groups))
        {
            FileLogger.Error(StringTable.Get(1874092699), null);
            return ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.CreateFromMessagesArray(new IMessage[] { MessageCatalog.MessageTemplate049, MessageCatalog.MessageTemplate031, MessageCatalog.MessageTemplate007 }), false, string.Empty);
        }

        if (!ValidateFileRecords(groups))
        {
            return ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.CreateFromMessagesArray(new IMessage[] { MessageCatalog.MessageTemplate049, MessageCatalog.MessageTemplate031, MessageCatalog.MessageTemplate007 }), false, string.Empty);
        }

        // The step methods catch their own exceptions. This catch mainly handles exceptions from
        // the validators and from ConvertToResult inside the block.
        try
        {
            FileLogger.Info(StringTable.Get(1874092720), null);
            uploadCallResult = ReserveTags(groups);
            if (uploadCallResult.GetStatus() != ExportStatus.SUCCESS)
            {
                return ToExportResult(uploadCallResult);
            }

            if (!ValidateCatalog(groups))
            {
                return ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.CreateFromMessagesArray(new IMessage[] { MessageCatalog.MessageTemplate049, MessageCatalog.MessageTemplate031, MessageCatalog.MessageTemplate007 }), false, string.Empty);
            }

            uploadCallResult = UploadFiles(groups);
            if (uploadCallResult.GetStatus() != ExportStatus.SUCCESS)
            {
                return ToExportResult(uploadCallResult);
            }

            if (!ValidateChanges(groups))
            {
                return ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.CreateFromMessagesArray(new IMessage[] { MessageCatalog.MessageTemplate049, MessageCatalog.MessageTemplate031, MessageCatalog.MessageTemplate007 }), false, string.Empty);
            }

            uploadCallResult = ApplyMappings(uploadContext.outputs, groups);
            if (uploadCallResult.GetStatus() != ExportStatus.SUCCESS)
            {
                return ToExportResult(uploadCallResult);
            }

            uploadCallResult = CreateFolders(groups);
            if (uploadCallResult.GetStatus() != ExportStatus.SUCCESS)
            {
                return ToExportResult(uploadCallResult);
            }

            if (!ValidateEntities(groups))
            {
                return ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.CreateFromMessagesArray(new IMessage[] { MessageCatalog.MessageTemplate049, MessageCatalog.MessageTemplate031, MessageCatalog.MessageTemplate007 }), false, string.Empty);
            }

            // ConvertToResult is the last step and receives the groups after all the slot, mapping
            // and folder mutations.
            uploadCallResult = uploadContext.source.ConvertToResult(groups);
            if (uploadCallResult.GetStatus() != ExportStatus.SUCCESS)
            {
                return ToExportResult(uploadCallResult);
            }
        }
        catch (Exception exception)
        {
            uploadCallResult = HandleException(exception);
            return ToExportResult(uploadCallResult);
        }

        // The success result here passes 100, while the SUCCESS case of ToExportResult passes
        // null.
        return ExportResult2.CreateWithLimit(false, string.Empty, 100);
    }

    /// <summary>
    /// For each group, asks the API for exactly as many names as the group has entries and assigns
    /// them by position. For example, three entries request three names, and entries[0..2] receive
    /// tags[0..2] as UploadSlotGuid. If two came back, the whole step fails. Groups handled before
    /// a failure keep their assigned slots.
    /// </summary>
    private ExportResult ReserveTags(List<ItemGroup2> groups)
    {
        FileLogger.Debug(StringTable.Get(1874092627), null);
        try
        {
            FileLogger.Info(string.Format(StringTable.Get(1874092656), groups.Count), null);
            foreach (ItemGroup2 group in groups)
            {
                List<FileCacheEntry> entries = group.ToBugs();
                FileLogger.Debug(string.Format(StringTable.Get(1874092601), entries.Count, group.GetGroupName()), null);
                List<string> tags = projectApiService.GetDisciplineNames(revision, new ValueBox(entries.Count));
                if (tags.Count != entries.Count)
                {
                    FileLogger.Error(StringTable.Get(1874092489), null);
                    return new ExportResult(MessageCatalog.MessageTemplate007, ExportStatus.FAILED);
                }

                for (int i = 0; i < tags.Count; i++)
                {
                    entries[i].GetContent().UploadSlotGuid = tags[i];
                }

                // FinishAll runs only after every entry of this group has its slot.
                group.FinishAll();
            }
        }
        catch (Exception exception)
        {
            FileLogger.Error(StringTable.Get(1874092441), exception);
            return HandleException(exception);
        }

        return new ExportResult(null, ExportStatus.SUCCESS);
    }

    /// <summary>
    /// Groups are handled in order. An exception stops at the current group, and files uploaded for
    /// earlier groups stay uploaded.
    /// </summary>
    private ExportResult UploadFiles(List<ItemGroup2> groups)
    {
        FileLogger.Info(StringTable.Get(1874092452), null);
        try
        {
            foreach (ItemGroup2 group in groups)
            {
                FileLogger.Debug(StringTable.Get(1874092352) + group.GetGroupName() + StringTable.Get(1874092391), null);
                UploadFiles(group.ToBugs());
            }
        }
        catch (Exception exception)
        {
            FileLogger.Error(StringTable.Get(1874092303), exception);
            return HandleException(exception);
        }

        return new ExportResult(null, ExportStatus.SUCCESS);
    }

    /// <summary>
    /// Only entries whose NeedsSplit returns true are uploaded. Each file is read fully into
    /// memory, its content id is hashed from those bytes, and it is sent under its bare file name
    /// to the slot reserved by ReserveTags.
    /// </summary>
    private void UploadFiles(List<FileCacheEntry> entries)
    {
        foreach (FileCacheEntry entry in entries.Where(e => e.NeedsSplit()))
        {
            FileLogger.Debug(StringTable.Get(1874092255) + entry.GetContent().FileExternalId + StringTable.Get(1874092391), null);
            // A missing or unreadable file throws an IO exception here. Since that is none of the
            // specific types checked, HandleException maps it to CONNECTION_ERROR through its
            // final branch.
            byte[] content = File.ReadAllBytes(entry.GetFilePath());
            string contentId = HashUtility.ComputeIdFromBytes(content);
            fileTransferService.UploadBlob(content, Path.GetFileName(entry.GetFilePath()), entry.GetContent().UploadSlotGuid, contentId);
        }
    }

    /// <summary>
    /// With null or empty outputs, succeeds without calling the API and leaves all level ids
    /// unchanged.
    /// </summary>
    private ExportResult ApplyMappings(List<Annotation> outputs, List<ItemGroup2> groups)
    {
        if (EnumHelpers.IsEmptyOrNull(outputs))
        {
            FileLogger.Info(StringTable.Get(1874092225), null);
            return new ExportResult(null, ExportStatus.SUCCESS);
        }

        FileLogger.Info(string.Format(StringTable.Get(1874092263), outputs.Count), null);
        try
        {
            // Fetches candidate records up to rangeEnd for the given outputs. Any failure,
            // including one while applying them, becomes a mapped ExportResult.
            List<TaskRecord> records = projectApiService.GetMappedEntries(rangeEnd, outputs);
            ApplyMappings(groups, records, outputs);
        }
        catch (Exception exception)
        {
            FileLogger.Error(StringTable.Get(1874092162), exception);
            return HandleException(exception);
        }

        return new ExportResult(null, ExportStatus.SUCCESS);
    }

    /// <summary>
    /// Collects each group's item Documents and rewrites their level ids. If no mapping results,
    /// nothing is touched.
    /// </summary>
    private void ApplyMappings(List<ItemGroup2> groups, List<TaskRecord> records, List<Annotation> outputs)
    {
        Dictionary<string, string> mapping = BuildMapping(outputs, records);
        if (mapping.Count == 0)
        {
            FileLogger.Info(StringTable.Get(1874092116), null);
            return;
        }

        FileLogger.Debug(string.Format(StringTable.Get(1874092155), mapping.Count), null);
        foreach (ItemGroup2 group in groups)
        {
            ApplyCategoryMapping(group.GetItems().Select(item => item.Document).ToList(), mapping);
        }
    }

    /// <summary>
    /// Maps an output's external id to the code of the first record whose title equals the output's
    /// name and whose code differs from that id. For example, output name L1 with id A and record
    /// title L1 with code B gives A to B. A record with code A is skipped, because mapping A to A
    /// would change nothing.
    /// </summary>
    private static Dictionary<string, string> BuildMapping(List<Annotation> outputs, List<TaskRecord> records)
    {
        Dictionary<string, string> mapping = new Dictionary<string, string>();
        foreach (Annotation output in outputs)
        {
            TaskRecord record = records.FirstOrDefault(r => r.GetTitle() == output.GetName() && r.GetCode() != output.GetExternalId());
            if (record == null)
            {
                continue;
            }

            // Dictionary.Add throws on a duplicate key, so two outputs with the same external id
            // abort the mapping step through HandleException.
            mapping.Add(output.GetExternalId(), record.GetCode());
        }

        return mapping;
    }

    /// <summary>
    /// Only elements whose current level id is a mapping key are changed. Replacement happens once
    /// per element, so chains such as A to B and B to C are not followed.
    /// </summary>
    private static void ApplyCategoryMapping(List<ElementProperties> properties, Dictionary<string, string> mapping)
    {
        foreach (ElementProperties element in properties)
        {
            if (!mapping.TryGetValue(element.GetLevelExternalId(), out string category))
            {
                continue;
            }

            element.SetLevelExternalId(category);
            // GetLevelExternalId() here already returns the new value, because SetLevelExternalId ran first.
            FileLogger.Debug(StringTable.Get(1874092048) + element.GetDrawingName() + StringTable.Get(1874092086) + element.GetLevelExternalId() + StringTable.Get(1874092064) + category + StringTable.Get(1874128287), null);
        }
    }

    /// <summary>
    /// Each group gets its owner folder first and then its item folders. The first failure stops
    /// the loop, and folders already created for earlier groups remain.
    /// </summary>
    private ExportResult CreateFolders(List<ItemGroup2> groups)
    {
        FileLogger.Info(string.Format(StringTable.Get(1874100181), groups.Count), null);
        foreach (ItemGroup2 group in groups)
        {
            try
            {
                CreateOwnerFolder(group.GetOwner());
                CreateItemFolders(group.GetItems());
            }
            catch (Exception exception)
            {
                FileLogger.Error(StringTable.Get(1874100194) + group.GetGroupName(), exception);
                return HandleException(exception);
            }
        }

        FileLogger.Info(StringTable.Get(1874100144), null);
        return new ExportResult(null, ExportStatus.SUCCESS);
    }

    /// <summary>
    /// A group without an owner is skipped. Otherwise the folder is created from the owner's
    /// selection, and the returned range is stored on the owner.
    /// </summary>
    private void CreateOwnerFolder(ThemedView owner)
    {
        if (owner == null)
        {
            FileLogger.Info(StringTable.Get(1874100042), null);
            return;
        }

        FileLogger.Debug(StringTable.Get(1874100065) + owner.Selection?.UploadInfo?.UploadSlotGuid + StringTable.Get(1874099972) + owner.SourcePath + StringTable.Get(1874128287), null);
        ByteRange range = projectApiService.CreateFolderFromSource(owner.UploadId, owner.Selection);
        FileLogger.Debug(StringTable.Get(1874100020), null);
        owner.SetResult(range);
    }

    /// <summary>
    /// One CreateFolder call per item, using its document and caption. The range it returns is
    /// stored on the item for the later entity validation.
    /// </summary>
    private void CreateItemFolders(List<ExportDialog> items)
    {
        foreach (ExportDialog item in items)
        {
            FileLogger.Debug(StringTable.Get(1874100065) + item.Document?.UploadInfo?.UploadSlotGuid + StringTable.Get(1874099972) + item.SourcePath + StringTable.Get(1874128287), null);
            ByteRange range = projectApiService.CreateFolder(item.UploadId, item.Document, item.GetCaption());
            FileLogger.Debug(StringTable.Get(1874099922), null);
            item.SetResult(range);
        }
    }

    /// <summary>
    /// Runs before ReserveTags, so the descriptors have no slot identifiers yet. Returns false at
    /// the first group with any failure.
    /// </summary>
    private bool ValidateFileRecords(List<ItemGroup2> groups)
    {
        FileLogger.Info(StringTable.Get(1874099952), null);
        ItemValidator2 validator = new ItemValidator2();
        foreach (ItemGroup2 group in groups)
        {
            List<UploadDescriptor> descriptors = group.ToBugs().Select(entry => entry.GetContent()).ToList();
            if (ValidatorExtensions.HasFailures(ValidatorExtensions.ValidateAll(validator, descriptors)))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same scan as ValidateFileRecords, but with an ItemCatalog validator and after ReserveTags,
    /// so the descriptors now carry slot identifiers.
    /// </summary>
    private bool ValidateCatalog(List<ItemGroup2> groups)
    {
        FileLogger.Info(StringTable.Get(1874099856), null);
        ItemCatalog validator = new ItemCatalog();
        foreach (ItemGroup2 group in groups)
        {
            List<UploadDescriptor> descriptors = group.ToBugs().Select(entry => entry.GetContent()).ToList();
            if (ValidatorExtensions.HasFailures(ValidatorExtensions.ValidateAll(validator, descriptors)))
            {
                return false;
            }
        }

        return true;
    }

    private bool ValidateItems(List<ItemGroup2> groups)
    {
        FileLogger.Info(StringTable.Get(1874099887), null);
        // Both results are computed before they are combined, so the item validator runs even when
        // owner validation failed.
        bool ownersValid = ValidateOwners(groups, new ItemValidator5(includeHidden));
        bool itemsValid = ValidateItemGroups(groups, new RuleValidator(includeHidden));
        return ownersValid && itemsValid;
    }

    /// <summary>
    /// Same shape as ValidateItems, with validators for the state after the upload.
    /// </summary>
    private bool ValidateChanges(List<ItemGroup2> groups)
    {
        FileLogger.Info(StringTable.Get(1874099790), null);
        bool ownersValid = ValidateOwners(groups, new ItemValidator6(includeHidden));
        bool itemsValid = ValidateItemGroups(groups, new ChangeSetValidator(includeHidden));
        return ownersValid && itemsValid;
    }

    /// <summary>
    /// Groups without an owner are ignored. All stops at the first invalid owner, so later owners
    /// are not validated. An empty list yields true.
    /// </summary>
    private static bool ValidateOwners(List<ItemGroup2> groups, ValidatorBase<ThemedView> validator)
    {
        return groups
            .Where(group => group.GetOwner() != null)
            .Select(group => validator.Validate(group.GetOwner()))
            .All(result => result.IsValid);
    }

    /// <summary>
    /// Groups with no items are ignored. All stops at the first group whose results contain a
    /// failure.
    /// </summary>
    private static bool ValidateItemGroups(List<ItemGroup2> groups, ValidatorBase<ExportDialog> validator)
    {
        return groups
            .Where(group => group.GetItems().Any())
            .Select(group => ValidatorExtensions.ValidateAll(validator, group.GetItems()))
            .All(results => !ValidatorExtensions.HasFailures(results));
    }

    /// <summary>
    /// Checks each group's owner, then its items, with one validator instance. It returns false at
    /// the first invalid one and logs its identifying data.
    /// </summary>
    private bool ValidateEntities(List<ItemGroup2> groups)
    {
        FileLogger.Info(StringTable.Get(1874099817), null);
        EntityValidator2 validator = new EntityValidator2();
        foreach (ItemGroup2 group in groups)
        {
            if (group.GetOwner() != null && !validator.Validate(group.GetOwner()).IsValid)
            {
                FileLogger.Error(StringTable.Get(1874099771) + group.GetOwner().Selection?.UploadInfo?.UploadSlotGuid + StringTable.Get(1874099972) + group.GetOwner().SourcePath + StringTable.Get(1874099744), null);
                return false;
            }

            foreach (ExportDialog item in group.GetItems())
            {
                if (!validator.Validate(item).IsValid)
                {
                    FileLogger.Error(StringTable.Get(1874099665) + item.Document.GetDrawingName() + StringTable.Get(1874099972) + item.SourcePath + StringTable.Get(1874099744), null);
                    return false;
                }
            }
        }

        FileLogger.Info(StringTable.Get(1874099700), null);
        return true;
    }

    /// <summary>
    /// Maps the exception's type to a message and a status, and the first matching branch wins.
    /// Authentication errors give SERVER_REJECTED_AUTHENTICATION. ValidationException2 gives
    /// CRITICAL_FAILURE. Cancellation, network faults, exception groups and any unlisted exception
    /// give CONNECTION_ERROR. The remaining listed types give FAILED.
    /// </summary>
    private static ExportResult HandleException(Exception exception)
    {
        IMessage message;
        ExportStatus status;

        if (exception is InvalidInputException)
        {
            message = MessageCatalog.CreateFromMessagesArray(new IMessage[] { MessageCatalog.MessageTemplate039, MessageCatalog.MessageTemplate049, MessageCatalog.MessageTemplate007 });
            status = ExportStatus.FAILED;
            FileLogger.Error(message.ToText(), exception);
        }
        else if (exception is UnknownAuthenticationException)
        {
            message = MessageCatalog.CreateFromMessagesArray(new IMessage[] { MessageCatalog.MessageTemplate044, MessageCatalog.MessageTemplate007 });
            status = ExportStatus.SERVER_REJECTED_AUTHENTICATION;
            FileLogger.Error(message.ToText(), exception);
        }
        else if (exception is InvalidUserInputException)
        {
            message = MessageCatalog.CreateFromMessagesArray(new IMessage[] { MessageCatalog.MessageTemplate045, MessageCatalog.MessageTemplate007 });
            status = ExportStatus.FAILED;
            FileLogger.Error(message.ToText(), exception);
        }
        else if (exception is ChangeDuringUploadException)
        {
            message = MessageCatalog.MessageTemplate042;
            status = ExportStatus.FAILED;
            FileLogger.Error(message.ToText(), exception);
        }
        else if (exception is UploadInProgressException)
        {
            message = MessageCatalog.MessageTemplate043;
            status = ExportStatus.FAILED;
            FileLogger.Error(message.ToText(), exception);
        }
        else if (exception is XmlApiClientBase.CancelError)
        {
            message = MessageCatalog.MessageTemplate040;
            status = ExportStatus.CONNECTION_ERROR;
            FileLogger.Error(message.ToText(), exception);
        }
        else if (exception is XmlApiClientBase.NetworkFault)
        {
            message = MessageCatalog.MessageTemplate041;
            status = ExportStatus.CONNECTION_ERROR;
            FileLogger.Error(message.ToText(), exception);
        }
        else if (exception is XmlApiClientBase.ValidationException2)
        {
            message = MessageCatalog.CreateFromMessagesArray(new IMessage[] { MessageCatalog.MessageTemplate039, MessageCatalog.MessageTemplate049 });
            status = ExportStatus.CRITICAL_FAILURE;
            FileLogger.Error(message.ToText(), exception);
        }
        else if (exception is ExceptionGroup)
        {
            message = MessageCatalog.MessageTemplate041;
            status = ExportStatus.CONNECTION_ERROR;
            FileLogger.Error(StringTable.Get(1874099603) + Environment.NewLine + StringTable.Get(1874120500) + message.ToText(), exception);
        }
        else
        {
            message = MessageCatalog.MessageTemplate005;
            status = ExportStatus.CONNECTION_ERROR;
            FileLogger.Error(message.ToText(), exception);
        }

        return new ExportResult(message, status);
    }

    /// <summary>
    /// Converts a step result for BuildRequest. CRITICAL_FAILURE goes through CreateFailure with
    /// only the message. Every other non-success status is passed through together with its
    /// message.
    /// </summary>
    private ExportResult2 ToExportResult(ExportResult result)
    {
        FileLogger.Info(string.Format(StringTable.Get(1874099628), result.GetStatus()), null);
        switch (result.GetStatus())
        {
            case ExportStatus.SUCCESS:
                return ExportResult2.CreateWithLimit(false, string.Empty, null);
            case ExportStatus.CRITICAL_FAILURE:
                return ExportResult2.CreateFailure(result.Message, string.Empty);
            default:
                return ExportResult2.CreateWithFlag(result.GetStatus(), result.Message, false, string.Empty);
        }
    }
}
