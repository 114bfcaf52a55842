/*
 * Exports a set of data records by building item bundles from them, validating them, and pushing
 * their files and packages to a remote service. Build runs the steps in a fixed order: payload and
 * CAD-item checks, identifier assignment, file-label checks, file upload, backend-rule checks,
 * view-level revision mapping, package upload, record checks, and finally the item's origin
 * completion. Each step returns either a bool or an ExportResult, and the first failure ends the
 * run. Exceptions become ExportResult values through HandleException, and ExportHandler turns
 * those into an ExportReport. The fields set in the constructor are shared by every step.
 */
using Calbedex.Plugins.Core.Client.Shared.Exceptions;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class ExportUploader : IResultBuilder
{
    /// <summary>
    /// Remote service used for identifier allocation, view-level lookup and package uploads.
    /// </summary>
    private readonly ICalbedexApi _uploadService;
    /// <summary>
    /// Uploads raw cached file contents; created per instance with a twenty-minute timeout.
    /// </summary>
    private readonly FileUploadAdapter _mediaApi;
    /// <summary>
    /// Taken from the upload item's EndNumber and sent with the links when view levels are
    /// requested.
    /// </summary>
    private readonly long _revitProjectId;
    /// <summary>
    /// Revision that new file identifiers are requested against.
    /// </summary>
    private readonly long _revisionId;
    /// <summary>
    /// Comes from uploadItem.IsLocked(). It chooses which environment string is logged and is
    /// passed to every payload and backend validator.
    /// </summary>
    private readonly bool _isProduction;

    public ExportUploader(
        ICalbedexApi uploadService,
        UploadItem uploadItem)
    {
        _uploadService = uploadService;
        _revitProjectId = uploadItem.EndNumber;
        _revisionId = uploadItem.RevisionId();
        _mediaApi = new FileUploadAdapter(uploadItem.ProjectContext.Settings.GetUploadUrl(), TimeSpan.FromMinutes(20d));
        _isProduction = uploadItem.IsLocked();

        string environment = _isProduction ? ResourceStringLoader.LookupString(1372558672) : ResourceStringLoader.LookupString(1372558697);
        Logger.LogInfo(ResourceStringLoader.LookupString(1372558684) + environment + ResourceStringLoader.LookupString(1372527539), null);
    }

    /// <summary>
    /// Runs the export pipeline and stops at the first step that fails. Failed bool checks return
    /// the generic validation-failure report, and failed ExportResult steps go through
    /// ExportHandler. Only a run that passes every step reaches the final success report.
    /// </summary>
    public ExportReport Build(UploadItem item, List<DataRecord> records)
    {
        Logger.LogInfo(ResourceStringLoader.LookupString(1372558624), null);
        Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372558601), records.Count), null);

        // The same bundle list is passed through every later step, and each step changes it in
        // place: identifiers, revisions and remote resources are all written onto its objects.
        List<ItemBundle> bundles = ElementBuilder.BuildElements(item, records);
        // These first two checks run outside the try block, so an exception thrown here reaches
        // Build's caller instead of being mapped by HandleException.
        if (!ValidatePayloads(bundles))
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372558547), null);
            return ValidationFailure();
        }

        if (!ValidateCadItems(bundles))
        {
            return ValidationFailure();
        }

        try
        {
            Logger.LogInfo(ResourceStringLoader.LookupString(1372558520), null);
            // Identifiers must exist before the file-label check and the file upload, because the
            // upload sends each file's Identifier.
            ExportResult result = AssignIdentifiers(bundles);
            if (result.GetStatus() != ExportStatus.SUCCESS)
            {
                return ExportHandler(result);
            }

            if (!ValidateFileLabels(bundles))
            {
                return ValidationFailure();
            }

            result = UploadBundleFiles(bundles);
            if (result.GetStatus() != ExportStatus.SUCCESS)
            {
                return ExportHandler(result);
            }

            if (!ValidateAgainstBackendValidators(bundles))
            {
                return ValidationFailure();
            }

            // Revision codes are rewritten before packages are uploaded, so the uploaded metadata
            // carries the mapped revisions.
            result = ApplyViewLevels(item.links, bundles);
            if (result.GetStatus() != ExportStatus.SUCCESS)
            {
                return ExportHandler(result);
            }

            result = UploadPackages(bundles);
            if (result.GetStatus() != ExportStatus.SUCCESS)
            {
                return ExportHandler(result);
            }

            if (!ValidateRecords(bundles))
            {
                return ValidationFailure();
            }

            // The origin receives the bundles only after every upload has stored its remote
            // resource on them.
            result = item.origin.Complete(bundles);
            if (result.GetStatus() != ExportStatus.SUCCESS)
            {
                return ExportHandler(result);
            }
        }
        catch (Exception e)
        {
            // Catches anything the steps did not catch themselves, including exceptions from the
            // bool validators inside the try.
            return ExportHandler(HandleException(e));
        }

        return ExportReport.Create(false, string.Empty, 100);
    }

    /// <summary>
    /// Shared report for every bool validation failure. It combines the export-failed,
    /// validation-failed and contact-support messages under FAILED status.
    /// </summary>
    private static ExportReport ValidationFailure()
    {
        return ExportReport.Build(
            ExportStatus.FAILED,
            MessageFactory.CompositeFromArray(new MessageFactory.IMessage[] { MessageFactory.ExportFailed, MessageFactory.ValidationFailed, MessageFactory.ContactSupport }),
            false,
            string.Empty);
    }

    // ------------- PIPELINE STEPS ---------------------

    private ExportResult AssignIdentifiers(List<ItemBundle> bundles)
    {
        // Each bundle asks the service for exactly as many identifiers as it has item models. For
        // example, a bundle with 3 files requests 3 identifiers, and files[0..2] receive
        // identifiers[0..2] in order.
        Logger.LogDebug(ResourceStringLoader.LookupString(1372558491), null);
        try
        {
            Logger.LogInfo(string.Format(ResourceStringLoader.LookupString(1372558456), bundles.Count), null);
            foreach (ItemBundle bundle in bundles)
            {
                List<CacheFileLoader> files = bundle.GetItemModels();
                Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372558385), files.Count, bundle.GetName()), null);

                List<string> identifiers = _uploadService.GetIdentifiers(_revisionId, new ValueBox(files.Count));
                // A count mismatch stops the whole step, and bundles processed earlier keep the
                // identifiers they were given.
                if (identifiers.Count != files.Count)
                {
                    Logger.LogError(ResourceStringLoader.LookupString(1372558337), null);
                    return new ExportResult(MessageFactory.ContactSupport, ExportStatus.FAILED);
                }

                for (int i = 0; i < identifiers.Count; i++)
                {
                    files[i].GetConfig().Identifier = identifiers[i];
                }

                // Called only after every file in the bundle has its identifier.
                bundle.ProcessAll();
            }
        }
        catch (Exception e)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372559313), e);
            return HandleException(e);
        }

        return new ExportResult(null, ExportStatus.SUCCESS);
    }

    /// <summary>
    /// Bundles are uploaded one after another. An exception in any bundle ends the step and leaves
    /// earlier uploads as they are.
    /// </summary>
    private ExportResult UploadBundleFiles(List<ItemBundle> bundles)
    {
        Logger.LogInfo(ResourceStringLoader.LookupString(1372559268), null);
        try
        {
            foreach (ItemBundle bundle in bundles)
            {
                Logger.LogDebug(ResourceStringLoader.LookupString(1372559240) + bundle.GetName() + ResourceStringLoader.LookupString(1372559207), null);
                List<CacheFileLoader> files = bundle.GetItemModels();
                UploadFiles(files);
            }
        }
        catch (Exception e)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372559199), e);
            return HandleException(e);
        }

        return new ExportResult(null, ExportStatus.SUCCESS);
    }

    private void UploadFiles(List<CacheFileLoader> files)
    {
        // Only files reporting NeedsRebuild are read and sent. The others are skipped without
        // touching the file system.
        foreach (CacheFileLoader file in files.Where(f => f.NeedsRebuild()))
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372559151) + file.GetConfig().Name + ResourceStringLoader.LookupString(1372559207), null);
            byte[] content = File.ReadAllBytes(file.GetCachePath());
            // The token is computed from the exact bytes being sent and travels with the upload
            // alongside the file name and the assigned identifier.
            string token = UrlSafeHasher.ComputeToken(content);
            _mediaApi.UploadFile(content, Path.GetFileName(file.GetCachePath()), file.GetConfig().Identifier, token);
        }
    }

    private ExportResult ApplyViewLevels(List<Annotation> links, List<ItemBundle> bundles)
    {
        // A null or empty link list counts as success with no service call, so revisions stay
        // unchanged.
        if (EnumHelpers.IsNullOrEmpty(links))
        {
            Logger.LogInfo(ResourceStringLoader.LookupString(1372559113), null);
            return new ExportResult(null, ExportStatus.SUCCESS);
        }

        Logger.LogInfo(string.Format(ResourceStringLoader.LookupString(1372559079), links.Count), null);
        try
        {
            List<TitleBlock> titleBlocks = _uploadService.GetViewLevels(_revitProjectId, links);
            ApplyRevisions(bundles, titleBlocks, links);
        }
        catch (Exception e)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372559050), e);
            return HandleException(e);
        }

        return new ExportResult(null, ExportStatus.SUCCESS);
    }

    /// <summary>
    /// Builds a map from old to new revision codes and rewrites the revision on the upload model of
    /// every item in every bundle. When the map is empty, no bundle is visited.
    /// </summary>
    private void ApplyRevisions(List<ItemBundle> bundles, List<TitleBlock> titleBlocks, List<Annotation> links)
    {
        Dictionary<string, string> revisions = MapRevisions(links, titleBlocks);
        if (revisions.Count == 0)
        {
            Logger.LogInfo(ResourceStringLoader.LookupString(1372558996), null);
            return;
        }

        Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372558963), revisions.Count), null);
        foreach (ItemBundle bundle in bundles)
        {
            UpdateRevisions(bundle.GetItems().Select(d => d.UploadModel).ToList(), revisions);
        }
    }

    /// <summary>
    /// Maps each link's external id to the code of the first title block with the same name whose
    /// code differs from that id. Matches that would map a code to itself are skipped. For example,
    /// a link named A with id R1, plus a title block A with code R2, yields R1 to R2. A second link
    /// with the same external id makes Add throw, and ApplyViewLevels turns that into a failed
    /// result.
    /// </summary>
    private static Dictionary<string, string> MapRevisions(List<Annotation> links, List<TitleBlock> titleBlocks)
    {
        Dictionary<string, string> revisions = new Dictionary<string, string>();
        foreach (Annotation link in links)
        {
            TitleBlock match = titleBlocks.FirstOrDefault(t => t.GetName() == link.GetName() && t.GetCode() != link.GetExternalId());
            if (match == null)
            {
                continue;
            }

            revisions.Add(link.GetExternalId(), match.GetCode());
        }

        return revisions;
    }

    /// <summary>
    /// Files with no revision, or with a revision not in the map, are left unchanged. Only exact
    /// key matches are replaced.
    /// </summary>
    private static void UpdateRevisions(List<FileMetadata> files, Dictionary<string, string> revisions)
    {
        foreach (FileMetadata file in files)
        {
            if (file.GetRevision() == null || !revisions.TryGetValue(file.GetRevision(), out string revision))
            {
                continue;
            }

            file.SetRevision(revision);
            Logger.LogDebug(ResourceStringLoader.LookupString(1372558936) + file.GetFileName() + ResourceStringLoader.LookupString(1372558902) + file.GetRevision() + ResourceStringLoader.LookupString(1372558888) + revision + ResourceStringLoader.LookupString(1372527539), null);
        }
    }

    /// <summary>
    /// Each bundle uploads its source setup first and then its drawings. The try is per bundle, so
    /// the error log names the failing bundle, and the loop stops there.
    /// </summary>
    private ExportResult UploadPackages(List<ItemBundle> bundles)
    {
        Logger.LogInfo(string.Format(ResourceStringLoader.LookupString(1372558869), bundles.Count), null);
        foreach (ItemBundle bundle in bundles)
        {
            try
            {
                UploadSource(bundle.GetSource());
                UploadDrawings(bundle.GetItems());
            }
            catch (Exception e)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372555754) + bundle.GetName(), e);
                return HandleException(e);
            }
        }

        Logger.LogInfo(ResourceStringLoader.LookupString(1372555704), null);
        return new ExportResult(null, ExportStatus.SUCCESS);
    }

    /// <summary>
    /// A bundle without a source is logged and skipped. Otherwise the draft is uploaded and the
    /// returned remote resource is stored on the setup for the completion step.
    /// </summary>
    private void UploadSource(DocumentSetup setup)
    {
        if (setup == null)
        {
            Logger.LogInfo(ResourceStringLoader.LookupString(1372555650), null);
            return;
        }

        Logger.LogDebug(ResourceStringLoader.LookupString(1372555625) + setup.ModelDraft?.Session?.Name + ResourceStringLoader.LookupString(1372555588) + setup.Key + ResourceStringLoader.LookupString(1372527539), null);
        RemoteResource resource = _uploadService.UploadPackage(setup.ProjectId, setup.ModelDraft);
        Logger.LogDebug(ResourceStringLoader.LookupString(1372555572), null);
        setup.SetRemoteResource(resource);
    }

    private void UploadDrawings(List<DrawingUploadSession> drawings)
    {
        foreach (DrawingUploadSession drawing in drawings)
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372555625) + drawing.UploadModel?.Session?.Name + ResourceStringLoader.LookupString(1372555588) + drawing.Key + ResourceStringLoader.LookupString(1372527539), null);
            // Drawings are uploaded by name from their upload model, and each result is stored on
            // its own session.
            RemoteResource resource = _uploadService.UploadPackageFromSource(drawing.ProjectId, drawing.UploadModel, drawing.GetDrawingName());
            Logger.LogDebug(ResourceStringLoader.LookupString(1372555546), null);
            drawing.SetRemoteResource(resource);
        }
    }

    // ------------- VALIDATION EXECUTION ---------------------

    private bool ValidateCadItems(List<ItemBundle> bundles)
    {
        Logger.LogInfo(ResourceStringLoader.LookupString(1372555512), null);
        ItemValidator validator = new ItemValidator();
        foreach (ItemBundle bundle in bundles)
        {
            List<CadItem> items = bundle.GetItemModels().Select(f => f.GetConfig()).ToList();
            if (ValidationExtensions2.HasFailures(ValidationExtensions2.ValidateEach(validator, items)))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Runs the same per-bundle check as ValidateCadItems, but with the filter set. It is called
    /// only after identifiers have been assigned.
    /// </summary>
    private bool ValidateFileLabels(List<ItemBundle> bundles)
    {
        Logger.LogInfo(ResourceStringLoader.LookupString(1372555480), null);
        CadItemFilterSet validator = new CadItemFilterSet();
        foreach (ItemBundle bundle in bundles)
        {
            List<CadItem> items = bundle.GetItemModels().Select(f => f.GetConfig()).ToList();
            if (ValidationExtensions2.HasFailures(ValidationExtensions2.ValidateEach(validator, items)))
            {
                return false;
            }
        }

        return true;
    }

    private bool ValidatePayloads(List<ItemBundle> bundles)
    {
        Logger.LogInfo(ResourceStringLoader.LookupString(1372555455), null);
        bool sourcesValid = ValidateSources(bundles, new KbValidator(_isProduction));
        bool drawingsValid = ValidateDrawings(bundles, new ItemValidator3(_isProduction));
        // The non-short-circuit & makes the drawing check run even when the source check already
        // failed.
        return sourcesValid & drawingsValid;
    }

    private bool ValidateAgainstBackendValidators(List<ItemBundle> bundles)
    {
        Logger.LogInfo(ResourceStringLoader.LookupString(1372555422), null);
        // Same pattern as ValidatePayloads, with the backend-side validator types. It runs after
        // files are uploaded.
        bool sourcesValid = ValidateSources(bundles, new KbValidator2(_isProduction));
        bool drawingsValid = ValidateDrawings(bundles, new EntityValidator(_isProduction));
        return sourcesValid & drawingsValid;
    }

    /// <summary>
    /// Bundles without a source are ignored. With no sources at all, All returns true, and
    /// evaluation stops at the first invalid source.
    /// </summary>
    private static bool ValidateSources(List<ItemBundle> bundles, ValidatorBase<DocumentSetup> validator)
    {
        return bundles
            .Where(b => b.GetSource() != null)
            .Select(b => validator.Validate(b.GetSource()))
            .All(r => r.IsValid);
    }

    /// <summary>
    /// Bundles with no drawing items are ignored. The result is true if no remaining bundle has any
    /// failure, and checking stops at the first bundle that has one.
    /// </summary>
    private static bool ValidateDrawings(List<ItemBundle> bundles, ValidatorBase<DrawingUploadSession> validator)
    {
        return bundles
            .Where(b => b.GetItems().Any())
            .Select(b => ValidationExtensions2.ValidateEach(validator, b.GetItems()))
            .All(r => !ValidationExtensions2.HasFailures(r));
    }

    /// <summary>
    /// A single formatter checks both sources and drawings. The first invalid one is logged with
    /// its name and key, and the method returns false immediately.
    /// </summary>
    private bool ValidateRecords(List<ItemBundle> bundles)
    {
        Logger.LogInfo(ResourceStringLoader.LookupString(1372555361), null);
        ItemFormatter formatter = new ItemFormatter();
        foreach (ItemBundle bundle in bundles)
        {
            if (bundle.GetSource() != null && !formatter.Validate(bundle.GetSource()).IsValid)
            {
                Logger.LogError(ResourceStringLoader.LookupString(1372555315) + bundle.GetSource().ModelDraft?.Session?.Name + ResourceStringLoader.LookupString(1372555588) + bundle.GetSource().Key + ResourceStringLoader.LookupString(1372555304), null);
                return false;
            }

            foreach (DrawingUploadSession drawing in bundle.GetItems())
            {
                if (!formatter.Validate(drawing).IsValid)
                {
                    Logger.LogError(ResourceStringLoader.LookupString(1372555289) + drawing.UploadModel.GetFileName() + ResourceStringLoader.LookupString(1372555588) + drawing.Key + ResourceStringLoader.LookupString(1372555304), null);
                    return false;
                }
            }
        }

        Logger.LogInfo(ResourceStringLoader.LookupString(1372556276), null);
        return true;
    }

    /// <summary>
    /// Cases are tested from top to bottom, so an exception goes to the first case whose type it
    /// matches. Each case logs the chosen message's display text with the exception. Anything
    /// unmatched falls to the default, which reports a connection error. Only Errors.ApiException
    /// yields CRITICAL_FAILURE, and that status is what makes ExportHandler build a failure report
    /// instead of a status report.
    /// </summary>
    private static ExportResult HandleException(Exception exception)
    {
        MessageFactory.IMessage message;
        ExportStatus status;

        switch (exception)
        {
            case DuplicateSectionException duplicate:
                message = MessageFactory.CompositeFromArray(new MessageFactory.IMessage[] { MessageFactory.UnexpectedError, MessageFactory.ExportFailed, MessageFactory.ContactSupport });
                status = ExportStatus.FAILED;
                Logger.LogError(message.ToDisplayText(), duplicate);
                break;
            case AuthException auth:
                message = MessageFactory.CompositeFromArray(new MessageFactory.IMessage[] { MessageFactory.AuthenticationFailed, MessageFactory.ContactSupport });
                // Authentication rejection gets its own status, separate from FAILED and
                // CONNECTION_ERROR.
                status = ExportStatus.SERVER_REJECTED_AUTHENTICATION;
                Logger.LogError(message.ToDisplayText(), auth);
                break;
            case InvalidSectionException invalid:
                message = MessageFactory.CompositeFromArray(new MessageFactory.IMessage[] { MessageFactory.InvalidSection, MessageFactory.ContactSupport });
                status = ExportStatus.FAILED;
                Logger.LogError(message.ToDisplayText(), invalid);
                break;
            case ChangeDuringUploadException change:
                message = MessageFactory.ChangeDuringUpload;
                status = ExportStatus.FAILED;
                Logger.LogError(message.ToDisplayText(), change);
                break;
            case UploadInProgressException inProgress:
                message = MessageFactory.UploadInProgress;
                status = ExportStatus.FAILED;
                Logger.LogError(message.ToDisplayText(), inProgress);
                break;
            case Errors.AccessFault access:
                message = MessageFactory.AccessDenied;
                status = ExportStatus.CONNECTION_ERROR;
                Logger.LogError(message.ToDisplayText(), access);
                break;
            case Errors.NotFoundFault notFound:
                message = MessageFactory.ServerUnavailable;
                status = ExportStatus.CONNECTION_ERROR;
                Logger.LogError(message.ToDisplayText(), notFound);
                break;
            case Errors.ApiException api:
                message = MessageFactory.CompositeFromArray(new MessageFactory.IMessage[] { MessageFactory.UnexpectedError, MessageFactory.ExportFailed });
                status = ExportStatus.CRITICAL_FAILURE;
                Logger.LogError(message.ToDisplayText(), api);
                break;
            case HttpErrorException http:
                message = MessageFactory.ServerUnavailable;
                status = ExportStatus.CONNECTION_ERROR;
                // Unlike the other cases, this log adds two extra lines of text before the
                // message.
                Logger.LogError(ResourceStringLoader.LookupString(1372556251) + Environment.NewLine + ResourceStringLoader.LookupString(1372535064) + message.ToDisplayText(), http);
                break;
            default:
                message = MessageFactory.ConnectionError;
                status = ExportStatus.CONNECTION_ERROR;
                Logger.LogError(message.ToDisplayText(), exception);
                break;
        }

        return new ExportResult(message, status);
    }

    /// <summary>
    /// Turns a step result into a report. SUCCESS gives a non-error report with a null final
    /// argument. CRITICAL_FAILURE goes through CreateFailure. Any other status is passed to Build
    /// together with its message.
    /// </summary>
    private ExportReport ExportHandler(ExportResult result)
    {
        Logger.LogInfo(string.Format(ResourceStringLoader.LookupString(1372556220), result.GetStatus()), null);

        ExportStatus status = result.GetStatus();
        if (status == ExportStatus.SUCCESS)
        {
            return ExportReport.Create(false, string.Empty, null);
        }

        if (status == ExportStatus.CRITICAL_FAILURE)
        {
            return ExportReport.CreateFailure(result.Message, string.Empty);
        }

        return ExportReport.Build(result.GetStatus(), result.Message, false, string.Empty);
    }
}
