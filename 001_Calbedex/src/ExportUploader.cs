/*
 * Runs one export as a fixed pipeline over item bundles built from the project data and packages.
 * Validation passes run between the stateful steps: assigning server file names, uploading
 * converted files to the blob store, rewriting notes from sheet descriptions, submitting commits,
 * and a final bundle upload through the export service. Each stateful step catches its own
 * exceptions and reports them as a LayoutResult, and the first non-success stops the pipeline. The
 * server and revision ids are read once in the constructor and shared by every step, so one
 * instance stays tied to the project data it was built from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.Client.Shared.Exceptions;
using FluentValidation.Results;

internal sealed class ExportUploader : IRequestFactory
{
    private readonly IProjectService _projectService;
    private readonly BlobStoreWriter _blobStoreWriter;
    /// <summary>
    /// Read from the user server configuration when the uploader is built, then passed to the sheet
    /// lookup and the final bundle upload.
    /// </summary>
    private readonly int _serverConfigId;
    private readonly int _sharedDocumentStoreParentId;
    /// <summary>
    /// Revision whose file names are requested in AssignFileNames.
    /// </summary>
    private readonly int _revisionId;
    private readonly IExportService _exportService;

    public ExportUploader
    (
        IProjectService projectService,
        IExportService exportService,
        ProjectDataModel editData
    )
    {
        _projectService = projectService;
        _exportService = exportService;
        _serverConfigId = editData.ModelData.user_server_configuration_data.fileserver_id;
        _sharedDocumentStoreParentId = editData.ModelData.user_server_configuration_data.datalist_id;
        _revisionId = editData.GetRevisionId();
        // The writer is built once per uploader from the environment's host URL with a 20-minute
        // TimeSpan, and every converted file upload goes through it.
        _blobStoreWriter = new BlobStoreWriter(editData.ProjectContext.ApiEnvironment.GetHostUrl(), TimeSpan.FromMinutes(20));
    }

    /// <summary>
    /// Validates, names, uploads and commits the export, then builds its layout
    /// </summary>
    public ExportResult CreateRequest(ProjectDataModel projectData, List<ExportPackage> packages)
    {
        LayoutResult result;
        // The bundles built here are the working state for every step below, and later steps read
        // values that earlier steps wrote into their models.
        List<ItemBundle> bundles = ItemPairBuilder.BuildPairs(projectData, packages);

        // The validation checks all return the same combined upload-failed, try-again and
        // contact-support message, so the caller cannot tell which check failed.
        if (!HasValidModels(bundles))
        {
            return ExportResult.Fail(ExportStatus.FAILED, ErrorCatalog.Combine(new DocumentRef[] { ErrorCatalog.UploadFailed, ErrorCatalog.TryAgainLater, ErrorCatalog.ContactSupport }), false, string.Empty);
        }

        if (!HasValidFileRecords(bundles))
        {
            return ExportResult.Fail(ExportStatus.FAILED, ErrorCatalog.Combine(new DocumentRef[] { ErrorCatalog.UploadFailed, ErrorCatalog.TryAgainLater, ErrorCatalog.ContactSupport }), false, string.Empty);
        }

        try
        {
            // Names must be in place before upload, because UploadFiles passes each model's
            // Category, the name assigned here, to the blob store.
            result = AssignFileNames(bundles);
            if (result.Status != ExportStatus.SUCCESS)
            {
                return SuccessForExportResult(result);
            }

            // Item records are checked only after naming, so these rules see the server-assigned
            // names.
            if (!HasValidItemRecords(bundles))
            {
                return ExportResult.Fail(ExportStatus.FAILED, ErrorCatalog.Combine(new DocumentRef[] { ErrorCatalog.UploadFailed, ErrorCatalog.TryAgainLater, ErrorCatalog.ContactSupport }), false, string.Empty);
            }

            result = UploadConvertedFiles(bundles);
            if (result.Status != ExportStatus.SUCCESS)
            {
                return SuccessForExportResult(result);
            }

            if (!HasValidRules(bundles))
            {
                return ExportResult.Fail(ExportStatus.FAILED, ErrorCatalog.Combine(new DocumentRef[] { ErrorCatalog.UploadFailed, ErrorCatalog.TryAgainLater, ErrorCatalog.ContactSupport }), false, string.Empty);
            }

            // Notes are rewritten after upload and before commits, so the submitted commits carry
            // the new descriptions.
            result = ApplySheetDescriptions(projectData.elementEntries, bundles);
            if (result.Status != ExportStatus.SUCCESS)
            {
                return SuccessForExportResult(result);
            }

            result = SubmitCommits(bundles);
            if (result.Status != ExportStatus.SUCCESS)
            {
                return SuccessForExportResult(result);
            }

            if (!HasValidLabels(bundles))
            {
                return ExportResult.Fail(ExportStatus.FAILED, ErrorCatalog.Combine(new DocumentRef[] { ErrorCatalog.UploadFailed, ErrorCatalog.TryAgainLater, ErrorCatalog.ContactSupport }), false, string.Empty);
            }

            result = _exportService.UploadBundles(bundles, _serverConfigId, _sharedDocumentStoreParentId);
            if (result.Status != ExportStatus.SUCCESS)
            {
                return SuccessForExportResult(result);
            }
        }
        catch (Exception ex)
        {
            result = GetResultFromException(ex);
            return SuccessForExportResult(result);
        }

        // Reached only when every validation passed and every step returned SUCCESS.
        return ExportResult.Successful(false, string.Empty);
    }

    /// <summary>
    /// Gives every converted file the name the server returns for it
    /// </summary>
    private LayoutResult AssignFileNames(List<ItemBundle> bundles)
    {
        try
        {
            foreach (ItemBundle bundle in bundles)
            {
                Logger.Info(StringResolver.Resolve(539621870) + bundle.GetName() + StringResolver.Resolve(539598418), null);
                List<ModelImporter> files = bundle.GetConvertedItems();
                // Requests exactly as many names as the bundle has converted files. If the server
                // returns 3 names for 4 files, the whole export stops with a contact-support
                // failure, and names already set on earlier bundles stay.
                List<string> names = _projectService.GetProjectFileNames(_revisionId, new ValueHolder2(files.Count));
                if (names.Count != files.Count)
                {
                    Logger.Error(StringResolver.Resolve(539621835), null);
                    return new LayoutResult(ErrorCatalog.ContactSupport, ExportStatus.FAILED);
                }

                // Names are matched by position: the i-th name becomes the i-th converted file's
                // Category.
                for (int i = 0; i < names.Count; i++)
                {
                    files[i].GetModel().Category = names[i];
                }

                // Runs only after this bundle's names are assigned, so a count mismatch or an
                // exception returns before it.
                bundle.ReleaseItems();
            }
        }
        catch (Exception ex)
        {
            Logger.Error(StringResolver.Resolve(539621659), ex);
            return GetResultFromException(ex);
        }

        return new LayoutResult(null, ExportStatus.SUCCESS);
    }

    private LayoutResult UploadConvertedFiles(List<ItemBundle> bundles)
    {
        try
        {
            foreach (ItemBundle bundle in bundles)
            {
                // One failing bundle ends the loop, so later bundles are not uploaded, and files
                // already sent for earlier bundles stay in the blob store.
                Logger.Info(StringResolver.Resolve(539621734) + bundle.GetName() + StringResolver.Resolve(539621709), null);
                List<ModelImporter> files = bundle.GetConvertedItems();
                UploadFiles(files);
            }
        }
        catch (Exception ex)
        {
            Logger.Error(StringResolver.Resolve(539621557), ex);
            return GetResultFromException(ex);
        }

        return new LayoutResult(null, ExportStatus.SUCCESS);
    }

    private void UploadFiles(List<ModelImporter> files)
    {
        // Only files whose RequiresReview() is true are sent, and the rest of the converted files
        // are skipped.
        foreach (ModelImporter file in files.Where(x => x.RequiresReview()))
        {
            Logger.Info(StringResolver.Resolve(539621509) + file.GetFilePath() + StringResolver.Resolve(539621709), null);
            // The whole file is read into memory, and the same bytes are hashed and written, so
            // the hash matches the content that is sent.
            byte[] bytes = File.ReadAllBytes(file.GetFilePath());
            string hash = ContentHasher.ComputeHash(bytes);
            _blobStoreWriter.SaveBytes(bytes, Path.GetFileName(file.GetFilePath()), file.GetModel().Category, hash);
        }
    }

    private LayoutResult ApplySheetDescriptions(List<LevelUserEntry> entries, List<ItemBundle> bundles)
    {
        try
        {
            // Sheet information is fetched for the same server configuration used by the final
            // bundle upload.
            List<ProjectSheetInfo> sheets = _projectService.GetSheetInfos(_serverConfigId, entries);
            ApplyDescriptionMap(bundles, sheets, entries);
        }
        catch (Exception ex)
        {
            Logger.Error(StringResolver.Resolve(539621605), ex);
            return GetResultFromException(ex);
        }

        return new LayoutResult(null, ExportStatus.SUCCESS);
    }

    private void ApplyDescriptionMap(List<ItemBundle> bundles, List<ProjectSheetInfo> sheets, List<LevelUserEntry> entries)
    {
        Dictionary<string, string> descriptions = BuildDescriptionMap(entries, sheets);
        // With no changed descriptions there is nothing to rewrite, so the bundle items are not
        // visited.
        if (descriptions.Count == 0)
        {
            return;
        }

        foreach (ItemBundle bundle in bundles)
        {
            // Only the models of the bundle items, not the converted files, have their notes
            // rewritten.
            ApplyNotes(bundle.GetItems().Select(x => x.Model).ToList(), descriptions);
        }
    }

    private static Dictionary<string, string> BuildDescriptionMap(List<LevelUserEntry> entries, List<ProjectSheetInfo> sheets)
    {
        Dictionary<string, string> descriptions = new Dictionary<string, string>();
        foreach (LevelUserEntry entry in entries)
        {
            // Takes the first sheet with the same name whose description differs from the entry's
            // code. Entries whose sheet already shows the code as its description get no mapping,
            // because nothing would change.
            ProjectSheetInfo sheet = sheets.FirstOrDefault(x => x.Name == entry.Name && x.GetDescription() != entry.GetCode());
            if (sheet == null)
            {
                continue;
            }

            // Add throws on a repeated code. ApplySheetDescriptions catches that and, since it
            // matches no specific case, it maps to a connection-lost result.
            descriptions.Add(entry.GetCode(), sheet.GetDescription());
        }

        return descriptions;
    }

    private static void ApplyNotes(List<SearchCriteria> criteria, Dictionary<string, string> descriptions)
    {
        foreach (SearchCriteria criterion in criteria)
        {
            string description;
            // TryGetValue throws on a null key, so a criterion with null notes is skipped and keeps
            // its notes.
            if (criterion.GetNotes() == null || !descriptions.TryGetValue(criterion.GetNotes(), out description))
            {
                continue;
            }

            criterion.SetNotes(description);
        }
    }

    private LayoutResult SubmitCommits(List<ItemBundle> bundles)
    {
        foreach (ItemBundle bundle in bundles)
        {
            // Inside each bundle the mapping commit goes before the item commits. An exception
            // stops every later bundle, and nothing here withdraws commits already submitted.
            try
            {
                SubmitMappingCommit(bundle.GetSource());
                SubmitItemCommits(bundle.GetItems());
            }
            catch (Exception ex)
            {
                Logger.Error(StringResolver.Resolve(539621431) + bundle.GetName(), ex);
                return GetResultFromException(ex);
            }
        }

        return new LayoutResult(null, ExportStatus.SUCCESS);
    }

    private void SubmitMappingCommit(RoomLevelMappingCommand command)
    {
        // A bundle without a source has no mapping to commit, so only its items are committed.
        if (command == null)
        {
            Logger.Debug(StringResolver.Resolve(539621381), null);
            return;
        }

        // The configuration values the server returns are written back into the command, so later
        // steps see the committed state.
        ConfigurationValues values = _projectService.SubmitModelCommit(command.ProjectId, command.Mapping);
        Logger.Debug(StringResolver.Resolve(539621468) + command.Mapping.File?.FileName + StringResolver.Resolve(539621455), null);
        command.ApplyConfiguration(values);
    }

    private void SubmitItemCommits(List<ProjectExporter3> items)
    {
        foreach (ProjectExporter3 item in items)
        {
            // Each item is committed on its own and updated with the returned values. An exception
            // partway through leaves earlier items committed.
            ConfigurationValues values = _projectService.SubmitCommit(item.ProjectId, item.Model);
            item.ApplyConfiguration(values);
        }
    }

    private bool HasValidFileRecords(List<ItemBundle> bundles)
    {
        FileValidationState validator = new FileValidationState();
        foreach (ItemBundle bundle in bundles)
        {
            // Validates the models of the converted files, the same records that AssignFileNames
            // later names.
            List<DocumentRecord> records = bundle.GetConvertedItems().Select(x => x.GetModel()).ToList();
            if (ValidationExtensions2.AnyInvalid(ValidationExtensions2.ValidateEach(validator, records)))
            {
                return false;
            }
        }

        return true;
    }

    private bool HasValidItemRecords(List<ItemBundle> bundles)
    {
        ItemRules validator = new ItemRules();
        foreach (ItemBundle bundle in bundles)
        {
            List<DocumentRecord> records = bundle.GetConvertedItems().Select(x => x.GetModel()).ToList();
            if (ValidationExtensions2.AnyInvalid(ValidationExtensions2.ValidateEach(validator, records)))
            {
                return false;
            }
        }

        return true;
    }

    private bool HasValidModels(List<ItemBundle> bundles)
    {
        bool sourcesValid = ValidateSources(bundles, new ModelValidator());
        bool itemsValid = ValidateItems(bundles, new FileValidator());
        // The non-short-circuit & runs both validators even when the first one fails.
        return sourcesValid & itemsValid;
    }

    private bool HasValidRules(List<ItemBundle> bundles)
    {
        bool sourcesValid = ValidateSources(bundles, new ValidatorRules());
        bool itemsValid = ValidateItems(bundles, new ValidatorSetup());
        return sourcesValid & itemsValid;
    }

    private static bool ValidateSources(List<ItemBundle> bundles, ValidatorBase<RoomLevelMappingCommand> validator)
    {
        // Bundles without a source are skipped, and with no sources at all the result is true,
        // because All on an empty sequence returns true.
        return bundles
            .Where(x => x.GetSource() != null)
            .Select(x => validator.Validate(x.GetSource()))
            .All(x => x.IsValid);
    }

    private static bool ValidateItems(List<ItemBundle> bundles, ValidatorBase<ProjectExporter3> validator)
    {
        // Bundles with no items are skipped, so an empty bundle never fails this check.
        return bundles
            .Where(x => CollectionHelpers.HasItems(x.GetItems()))
            .Select(x => ValidationExtensions2.ValidateEach(validator, x.GetItems()))
            .All(x => !ValidationExtensions2.AnyInvalid(x));
    }

    private bool HasValidLabels(List<ItemBundle> bundles)
    {
        ItemLabelValidator validator = new ItemLabelValidator();
        foreach (ItemBundle bundle in bundles)
        {
            // A bundle without a source is skipped as a whole, so its items are not checked for
            // labels either.
            if (bundle.GetSource() == null)
            {
                continue;
            }

            if (!validator.Validate(bundle.GetSource()).IsValid)
            {
                return false;
            }

            foreach (ProjectExporter3 item in bundle.GetItems())
            {
                if (!validator.Validate(item).IsValid)
                {
                    return false;
                }
            }
        }

        return true;
    }

    private static LayoutResult GetResultFromException(Exception exception)
    {
        DocumentRef message;
        ExportStatus status;
        // The first matching case wins, so the order matters if any of these exception types
        // derive from one another. Unlisted exceptions fall to the default case and are reported
        // as a lost connection.
        switch (exception)
        {
            case AuthException ex:
                message = ErrorCatalog.Combine(new DocumentRef[] { ErrorCatalog.UnexpectedError, ErrorCatalog.UploadFailed, ErrorCatalog.ContactSupport });
                status = ExportStatus.FAILED;
                Logger.Error(message.GetText(), ex);
                break;
            // This case maps to SERVER_REJECTED_AUTHENTICATION with the authentication-rejected
            // message, while the AuthException case above maps to a plain FAILED.
            case MissingAttributeException ex:
                message = ErrorCatalog.Combine(new DocumentRef[] { ErrorCatalog.AuthenticationRejected, ErrorCatalog.ContactSupport });
                status = ExportStatus.SERVER_REJECTED_AUTHENTICATION;
                Logger.Error(message.GetText(), ex);
                break;
            case ApiFailure ex:
                message = ErrorCatalog.Combine(new DocumentRef[] { ErrorCatalog.ServerFailure, ErrorCatalog.ContactSupport });
                status = ExportStatus.FAILED;
                Logger.Error(message.GetText(), ex);
                break;
            case ChangeDuringUploadException ex:
                message = ErrorCatalog.ChangeDuringUpload;
                status = ExportStatus.FAILED;
                Logger.Error(message.GetText(), ex);
                break;
            case UploadInProgressException ex:
                message = ErrorCatalog.UploadInProgress;
                status = ExportStatus.FAILED;
                Logger.Error(message.GetText(), ex);
                break;
            case XmlApiClient.ApiRequestException ex:
                message = ErrorCatalog.ConnectionFailed;
                status = ExportStatus.CONNECTION_ERROR;
                Logger.Error(message.GetText(), ex);
                break;
            case XmlApiClient.ApiTimeoutException ex:
                message = ErrorCatalog.ConnectionTimeout;
                status = ExportStatus.CONNECTION_ERROR;
                Logger.Error(message.GetText(), ex);
                break;
            // Only this case yields CRITICAL_FAILURE, which SuccessForExportResult turns into a
            // critical-fail result.
            case XmlApiClient.UnexpectedResponseException ex:
                message = ErrorCatalog.Combine(new DocumentRef[] { ErrorCatalog.UnexpectedError, ErrorCatalog.UploadFailed });
                status = ExportStatus.CRITICAL_FAILURE;
                Logger.Error(message.GetText(), ex);
                break;
            // Reported like a timeout, but the log line adds two resolved prefixes before the
            // message text.
            case CombinedException ex:
                message = ErrorCatalog.ConnectionTimeout;
                status = ExportStatus.CONNECTION_ERROR;
                Logger.Error(StringResolver.Resolve(539616646) + Environment.NewLine + StringResolver.Resolve(539593378) + message.GetText(), ex);
                break;
            default:
                message = ErrorCatalog.ConnectionLost;
                status = ExportStatus.CONNECTION_ERROR;
                Logger.Error(message.GetText(), exception);
                break;
        }

        return new LayoutResult(message, status);
    }

    /// <summary>
    /// Converts a <c>LayoutResult</c> to an <c>ExportResult</c>
    /// </summary>
    private ExportResult SuccessForExportResult(LayoutResult result)
    {
        Logger.Debug(string.Format(StringResolver.Resolve(539623345), result.Status), null);
        // Every status other than SUCCESS and CRITICAL_FAILURE, such as CONNECTION_ERROR, keeps
        // its own status and message in an ordinary failure.
        switch (result.Status)
        {
            case ExportStatus.SUCCESS:
                return ExportResult.Successful(false, string.Empty);
            case ExportStatus.CRITICAL_FAILURE:
                return ExportResult.CriticalFail(result.Message, string.Empty);
            default:
                return ExportResult.Fail(result.Status, result.Message, false, string.Empty);
        }
    }
}
