/*
 * Turns the model's upload items into document records and commits them through the project
 * service, returning an ExportResult. For an item, CreateRequest gathers its packages and reads
 * each archive into a record through CreateDocumentRecord. HasInvalidFiles checks the records
 * before AttachmentExporter attaches files, and ViolatesItemRules checks them after. Exceptions
 * raised while disconnecting, attaching or committing go to HandleUploadException, which maps each
 * to an error reference and an ExportStatus; that status picks the kind of result returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Calbedex.Plugins.Core.Exceptions;
using ExportStatus = Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus;

internal sealed class ProjectExporter2 : IRequestFactory
{
    private readonly IProjectService _projectService;

    public ProjectExporter2(IProjectService projectService)
    {
        _projectService = projectService;
    }

    public ExportResult CreateRequest(ProjectDataModel model, List<ExportPackage> packages)
    {
        foreach (FileUploadItem item in model.ModelElements)
        {
            // find the packages belonging to this item
            List<ExportPackage> itemPackages = packages.FindAll(package => package.Author == item.Guid || item.Guid == package.ProjectId);

            int totalBytes = 0;
            // ToList forces the lazy Select, so every archive has been read, deleted and added to
            // totalBytes before the check and the log line below. An exception from
            // CreateDocumentRecord here, such as DuplicateItemException, is outside the try block
            // and goes to the caller.
            List<DocumentRecord> records = itemPackages.Select(package => CreateDocumentRecord(package, ref totalBytes)).ToList();

            // Fails with the combined export error before anything is sent, and no status is
            // logged.
            if (HasInvalidFiles(records))
            {
                return ExportResult.CreateFailure(ExportStatus.FAILED, ErrorCatalog.Combine(new ErrorCatalog.DocumentRef[] { ErrorCatalog.ExportFailed, ErrorCatalog.ExportValidationNameConflict, ErrorCatalog.ExportGeneralError }), false, string.Empty);
            }

            // Logs the total in whole kilobytes through integer division, e.g. 5000 bytes gives 4.
            FileLogger.Debug(StringResolver.Resolve(539616996) + (totalBytes / 1024).ToString() + StringResolver.Resolve(539616976), null);

            // These stay at NoError and SUCCESS unless the catch block below replaces them.
            ErrorCatalog.DocumentRef error = ErrorCatalog.NoError;
            // hold status of the upload
            ExportStatus status = ExportStatus.SUCCESS;
            // Disconnect sits inside the try, so its exceptions are classified like those of the
            // attach and commit steps.
            try
            {
                _projectService.Disconnect();

                AttachmentExporter attachmentExporter = new AttachmentExporter(model);
                attachmentExporter.AttachFiles(records, itemPackages);

                // Second validation pass on the records after AttachFiles, using ItemRules instead
                // of FileValidationState; a failure returns the same combined error as the first
                // pass.
                if (ViolatesItemRules(records))
                {
                    return ExportResult.CreateFailure(ExportStatus.FAILED, ErrorCatalog.Combine(new ErrorCatalog.DocumentRef[] { ErrorCatalog.ExportFailed, ErrorCatalog.ExportValidationNameConflict, ErrorCatalog.ExportGeneralError }), false, string.Empty);
                }

                // Visibility comes from the first web file whose native file Guid equals the
                // item's Guid; with no match it is false.
                bool isVisible = model.ModelData.WebFiles.FirstOrDefault(upload => upload.GetNativeFileGuid() == item.Guid)?.IsVisible() ?? false;

                // Passes a new list built from the records and an empty string list; the revision
                // numbers, comment and description come from the model data.
                _projectService.StartCommit(model.elementEntries, records.ToList(), new List<string>(), model.ModelData.Settings.RevisionNumber, model.ModelData.Settings.ParentRevision, isVisible, string.Empty, model.ModelData.Comment, model.ModelData.Settings.Description, model.ProjectName);
            }
            catch (Exception exc)
            {
                (error, status) = HandleUploadException(exc);
            }

            FileLogger.Info(string.Format(StringResolver.Resolve(539616966), status), null);

            // Only CRITICAL_FAILURE gets its own result type; any other non-success status, such
            // as CONNECTION_ERROR, is passed through inside a plain failure together with the
            // error.
            switch (status)
            {
                case ExportStatus.SUCCESS:
                    return ExportResult.CreateSuccess(false, string.Empty);
                case ExportStatus.CRITICAL_FAILURE:
                    return ExportResult.CreateCriticalFailure(error, string.Empty);
                default:
                    return ExportResult.CreateFailure(status, error, false, string.Empty);
            }
        }

        // Reached when model.ModelElements yields no items.
        return ExportResult.CreateSuccess(false, string.Empty);
    }

    /// <summary>
    /// Reads the exported archive of a package into a record and removes the archive from disk
    /// </summary>
    private static DocumentRecord CreateDocumentRecord(ExportPackage package, ref int totalBytes)
    {
        byte[] data = File.ReadAllBytes(package.MainArchivePath);
        FileLogger.Debug(StringResolver.Resolve(539616794) + (data.Length / 1024).ToString() + StringResolver.Resolve(539616976), null);

        // A failed delete is ignored because the bytes are already in memory. The delete also runs
        // before the embedded-file check, so a rejected package still loses its archive.
        try
        {
            File.Delete(package.MainArchivePath);
        }
        catch (Exception)
        {
        }

        // Adds this archive's size to the caller's running total through the ref parameter.
        totalBytes = totalBytes + data.Length;

        // A package may have at most one embedded file; two or more throw, naming the package's
        // ProjectId.
        if (package.Files.Count(file => file.IsEmbedded) > 1)
        {
            throw new DuplicateItemException(StringResolver.Resolve(539616774) + package.ProjectId);
        }

        // Copies package fields onto the record one to one; the flag taken from IsHidden is what
        // HasInvalidFiles counts.
        DocumentRecord record = new DocumentRecord();
        record.Path = package.BoundingVolume;
        record.Data = data;
        record.Name = package.ProjectId;
        record.Label = package.GeometrySelection;
        record.Owner = package.Options;
        record.Index = package.SheetCount;
        record.Version = package.PageCount;
        record.Size = package.PageIndex;
        record.SetFlag(package.IsHidden());
        return record;
    }

    private static bool HasInvalidFiles(List<DocumentRecord> records)
    {
        // Counts records whose flag is set, that is, packages that reported IsHidden. One flagged
        // record is allowed; two or more log a warning with the count and fail without running the
        // validator.
        int flaggedCount = records.FindAll(record => record.GetFlag()).Count;
        if (flaggedCount > 1)
        {
            FileLogger.Warn(string.Format(StringResolver.Resolve(539616861), flaggedCount), null);
            return true;
        }
        // Otherwise fails if any record is invalid under the FileValidationState rules.
        return ValidationExtensions2.AnyInvalid(ValidationExtensions2.ValidateEach<DocumentRecord>(new FileValidationState(), records));
    }

    private static bool ViolatesItemRules(List<DocumentRecord> records)
    {
        ItemRules rules = new ItemRules();
        return ValidationExtensions2.AnyInvalid(ValidationExtensions2.ValidateEach<DocumentRecord>(rules, records));
    }

    /// <summary>
    /// Central method to parse, report and react to different types of Exceptions which might happen during the upload process
    /// </summary>
    /// <param name="exc">The thrown Exception</param>
    /// <returns>Status to define how the overall status of the upload is treated</returns>
    private static (ErrorCatalog.DocumentRef errorData, ExportStatus exportStatus) HandleUploadException(Exception exc)
    {
        ErrorCatalog.DocumentRef errorData;
        ExportStatus exportStatus;
        // Cases are tested top to bottom and the first matching type wins, so a type derived from
        // an earlier case's type never reaches its own case. Every case logs the error together
        // with the exception.
        switch (exc)
        {
            case AuthException authEx:
                errorData = ErrorCatalog.Combine(new ErrorCatalog.DocumentRef[] { ErrorCatalog.UploadBadRequestException, ErrorCatalog.ExportFailed, ErrorCatalog.ExportGeneralError });
                exportStatus = ExportStatus.FAILED;
                FileLogger.Error(errorData.GetMessage(), authEx);
                break;
            case MissingAttributeException missingAttributeEx:
                errorData = ErrorCatalog.Combine(new ErrorCatalog.DocumentRef[] { ErrorCatalog.AuthenticationFailsConnectionErrorSupportLinkException, ErrorCatalog.ExportGeneralError });
                // A missing attribute is reported as a rejected authentication, using the
                // authentication-failure error reference.
                exportStatus = ExportStatus.SERVER_REJECTED_AUTHENTICATION;
                FileLogger.Error(errorData.GetMessage(), missingAttributeEx);
                break;
            case ApiFailure apiFailure:
                errorData = ErrorCatalog.Combine(new ErrorCatalog.DocumentRef[] { ErrorCatalog.UploadAppBadRequestException, ErrorCatalog.ExportGeneralError });
                exportStatus = ExportStatus.FAILED;
                FileLogger.Error(errorData.GetMessage(), apiFailure);
                break;
            case ChangeDuringUploadException changeDuringUpload:
                errorData = ErrorCatalog.ChangeDuringUpload;
                exportStatus = ExportStatus.FAILED;
                FileLogger.Error(errorData.GetMessage(), changeDuringUpload);
                break;
            case UploadInProgressException uploadInProgress:
                errorData = ErrorCatalog.UploadInProgress;
                exportStatus = ExportStatus.FAILED;
                FileLogger.Error(errorData.GetMessage(), uploadInProgress);
                break;
            // Both the validation and the network fault client errors become CONNECTION_ERROR,
            // each with its own error reference.
            case XmlApiClientBase.ValidationException2 requestEx:
                errorData = ErrorCatalog.ConnectAppAuthenticationException;
                exportStatus = ExportStatus.CONNECTION_ERROR;
                FileLogger.Error(errorData.GetMessage(), requestEx);
                break;
            case XmlApiClientBase.NetworkFault timeoutEx:
                errorData = ErrorCatalog.ConnectAppBadRequestException;
                exportStatus = ExportStatus.CONNECTION_ERROR;
                FileLogger.Error(errorData.GetMessage(), timeoutEx);
                break;
            // Cancellation is the only case mapped to CRITICAL_FAILURE, which CreateRequest turns
            // into a critical-failure result.
            case XmlApiClientBase.CancelError criticalFailureEx:
                errorData = ErrorCatalog.Combine(new ErrorCatalog.DocumentRef[] { ErrorCatalog.UploadBadRequestException, ErrorCatalog.ExportFailed });
                exportStatus = ExportStatus.CRITICAL_FAILURE;
                FileLogger.Error(errorData.GetMessage(), criticalFailureEx);
                break;
            // Also CONNECTION_ERROR, but logged with an extra resolved prefix on its own line
            // before the message.
            case CombinedException combinedEx:
                errorData = ErrorCatalog.ConnectAppBadRequestException;
                exportStatus = ExportStatus.CONNECTION_ERROR;
                FileLogger.Error(StringResolver.Resolve(539616646) + Environment.NewLine + StringResolver.Resolve(539593378) + errorData.GetMessage(), combinedEx);
                break;
            // Any exception type not listed above is treated as a connection error.
            default:
                errorData = ErrorCatalog.RequestTasksConnectionError;
                exportStatus = ExportStatus.CONNECTION_ERROR;
                FileLogger.Error(errorData.GetMessage(), exc);
                break;
        }

        return (errorData, exportStatus);
    }
}
