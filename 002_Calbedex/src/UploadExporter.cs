/*
 * Builds upload payloads from the local files behind an export request and sends them. It then
 * saves a room record and maps any exception to a status and error message; a second class prints
 * comment-reporting failures to the console. ExportItems selects the contexts matching a target,
 * builds one payload per context through CreatePayload and checks them with HasInvalidPayloads. It
 * then uploads them through an ExportSession after repository.Prepare, checks them again with
 * HasRejectedPayloads, saves the record and deletes the source files. Exceptions from both payload
 * building and the upload stage go through MapException, which picks the error code and status by
 * exception type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Calbedex.Plugins.Core.Comments;
using Calbedex.Plugins.Core.Exceptions;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Exports matched contexts through the injected repository and an ExportSession, and turns every
/// outcome into an UploadResult instead of letting exceptions escape.
/// </summary>
internal sealed class UploadExporter : ExportServiceBase
{
    /// <summary>
    /// Used only in the upload stage, where Prepare runs before the session is created and
    /// SaveRoomRecord runs after the upload has passed the second validation.
    /// </summary>
    private readonly IProjectRepository repository;

    public UploadExporter(IProjectRepository repository)
    {
        this.repository = repository;
    }

    /// <summary>
    /// Every path through the loop body returns, so the result comes from the first target in
    /// request.Targets.
    /// </summary>
    public UploadResult ExportItems(ExportRequest request, List<Context> contexts)
    {
        foreach (ExportContext3 target in request.Targets)
        {
            // A context matches when either its Guid or its Identifier equals the target's Guid,
            // so one target can pick up contexts keyed either way; no match gives an empty payload
            // list.
            List<Context> matches = contexts.FindAll(context => context.Guid == target.Guid || target.Guid == context.Identifier);
            int uploadedBytes = 0;
            // ToList forces CreatePayload to run for every match now, so uploadedBytes is complete
            // before it is logged. Each source file is read here and deleted only after the record
            // has been saved. An exception from CreatePayload is mapped to a failure result.
            List<ExportContext2> payloads;
            try
            {
                payloads = matches.Select(context => CreatePayload(context, ref uploadedBytes)).ToList();
            }
            catch (Exception exception)
            {
                (Messages.ErrorCode payloadError, ExportStatus payloadStatus) = MapException(exception);
                // Only the mapped status and error code are kept here; a CRITICAL_FAILURE status
                // from MapException still produces a plain Failure result on this path.
                return UploadResult.Failure(payloadStatus, payloadError, false, string.Empty);
            }
            // This check runs before Prepare or any upload, so an invalid set stops the export
            // with nothing sent and no files deleted.
            if (HasInvalidPayloads(payloads))
            {
                return UploadResult.Failure(ExportStatus.FAILED, Messages.Combine(new Messages.ErrorCode[] { Messages.UploadFailed, Messages.ValidationFailed, Messages.ContactSupport }), false, string.Empty);
            }
            // Sizes are logged in whole kilobytes by integer division, so 3000 bytes in total is
            // logged as 2.
            Logger.Info(StringResolver.ResolveString(-1736844553) + (uploadedBytes / 1024).ToString() + StringResolver.ResolveString(-1736844605), null);
            Messages.ErrorCode errorCode = Messages.None;
            // These stay at no error and SUCCESS unless the catch below overwrites them, so
            // reaching the switch without an exception reports success.
            ExportStatus status = ExportStatus.SUCCESS;
            try
            {
                repository.Prepare();
                ExportSession session = new ExportSession(request);
                session.Upload(payloads, matches);
                // The payloads are validated again after the upload with ExportValidationRule;
                // returning here skips the record save and leaves the source files in place.
                if (HasRejectedPayloads(payloads))
                {
                    return UploadResult.Failure(ExportStatus.FAILED, Messages.Combine(new Messages.ErrorCode[] { Messages.UploadFailed, Messages.ValidationFailed, Messages.ContactSupport }), false, string.Empty);
                }
                // Shared is true only when an attachment with the target's Guid exists and reports
                // itself shared; no such attachment gives false.
                bool isShared = request.Details.Attachments.FirstOrDefault(attachment => attachment.GetGuid() == target.Guid)?.IsShared() ?? false;
                // The payloads are passed as a new list made by ToList, together with an empty
                // string list, the project and folder settings and the session id.
                repository.SaveRoomRecord(request.Elements, payloads.ToList(), new List<string>(), request.Details.Settings.ProjectNumber, request.Details.Settings.FolderNumber, isShared, string.Empty, request.Details.ProjectName, request.Details.Settings.FolderName, request.SessionId);
                foreach (Context context in matches)
                {
                    try
                    {
                        // Deletion runs only after the record was saved, and any failure to delete
                        // is swallowed so a leftover file cannot turn a completed export into a
                        // failure.
                        File.Delete(context.FilePath);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception exception)
            {
                (errorCode, status) = MapException(exception);
            }
            Logger.Debug(string.Format(StringResolver.ResolveString(-1736844587), status), null);
            // Only CRITICAL_FAILURE gets its own result type; FAILED, CONNECTION_ERROR and
            // SERVER_REJECTED_AUTHENTICATION all fall through to Failure.
            switch (status)
            {
                case ExportStatus.SUCCESS:
                    return UploadResult.Success(false, string.Empty);
                case ExportStatus.CRITICAL_FAILURE:
                    return UploadResult.CriticalFailure(errorCode, string.Empty);
                default:
                    return UploadResult.Failure(status, errorCode, false, string.Empty);
            }
        }
        return UploadResult.Success(false, string.Empty);
    }

    /// <summary>
    /// The running total is passed by ref because the Select lambda calls this once per context and
    /// each call adds its file's length.
    /// </summary>
    private static ExportContext2 CreatePayload(Context context, ref int uploadedBytes)
    {
        // The bytes are read into memory, so the payload keeps its content after the file is
        // removed.
        byte[] content = File.ReadAllBytes(context.FilePath);
        Logger.Info(StringResolver.ResolveString(-1736844791) + (content.Length / 1024).ToString() + StringResolver.ResolveString(-1736844605), null);
        // The length is added before the active-entry check, so a context that then throws has
        // already been counted.
        uploadedBytes = uploadedBytes + content.Length;
        // A context with more than one active entry throws.
        if (context.Entries.Count(entry => entry.IsActive) > 1)
        {
            // The message ends with the context's Identifier; MapException maps this exception by
            // its type.
            throw new ExportException2(StringResolver.ResolveString(-1736844779) + context.Identifier);
        }
        ExportContext2 payload = new ExportContext2();
        payload.Name = context.Name;
        payload.Content = content;
        payload.Identifier = context.Identifier;
        payload.Version = context.Version;
        payload.Category = context.Category;
        payload.Description = context.Description;
        payload.FolderPath = context.FolderPath;
        payload.Type = context.Type;
        payload.SetProperties(context.GetProperties());
        return payload;
    }

    /// <summary>
    /// A set with two or more root payloads is rejected and its root count logged; zero or one root
    /// moves on to the per-payload rule check.
    /// </summary>
    private static bool HasInvalidPayloads(List<ExportContext2> payloads)
    {
        int rootCount = payloads.FindAll(payload => payload.IsRoot()).Count;
        if (rootCount > 1)
        {
            Logger.Warning(string.Format(StringResolver.ResolveString(-1736844722), rootCount), null);
            return true;
        }
        // Each payload is checked against ValidationRule, and any invalid result rejects the whole
        // set.
        return ValidatorExtensions.HasInvalidResults(ValidatorExtensions.ValidateEach<ExportContext2>(new ValidationRule(), payloads));
    }

    private static bool HasRejectedPayloads(List<ExportContext2> payloads)
    {
        return ValidatorExtensions.HasInvalidResults(ValidatorExtensions.ValidateEach<ExportContext2>(new ExportValidationRule(), payloads));
    }

    /// <summary>
    /// The checks run in order and the first matching type wins, so a type placed lower only
    /// matches what the earlier checks let through.
    /// </summary>
    private static (Messages.ErrorCode, ExportStatus) MapException(Exception exception)
    {
        Messages.ErrorCode errorCode;
        ExportStatus status;
        if (exception is ClientException clientException)
        {
            errorCode = Messages.Combine(new Messages.ErrorCode[] { Messages.ClientError, Messages.UploadFailed, Messages.ContactSupport });
            status = ExportStatus.FAILED;
            Logger.Error(errorCode.GetText(), clientException);
        }
        else if (exception is AuthenticationException authenticationException)
        {
            errorCode = Messages.Combine(new Messages.ErrorCode[] { Messages.AuthenticationFailed, Messages.ContactSupport });
            status = ExportStatus.SERVER_REJECTED_AUTHENTICATION;
            Logger.Error(errorCode.GetText(), authenticationException);
        }
        else if (exception is ServerException serverException)
        {
            errorCode = Messages.Combine(new Messages.ErrorCode[] { Messages.ServerError, Messages.ContactSupport });
            status = ExportStatus.FAILED;
            Logger.Error(errorCode.GetText(), serverException);
        }
        else if (exception is ChangeDuringUploadException changeException)
        {
            errorCode = Messages.ChangeDuringUpload;
            status = ExportStatus.FAILED;
            Logger.Error(errorCode.GetText(), changeException);
        }
        else if (exception is UploadInProgressException inProgressException)
        {
            errorCode = Messages.UploadInProgress;
            status = ExportStatus.FAILED;
            Logger.Error(errorCode.GetText(), inProgressException);
        }
        else if (exception is ApiClientBase.AccessException accessException)
        {
            errorCode = Messages.AccessDenied;
            status = ExportStatus.CONNECTION_ERROR;
            Logger.Error(errorCode.GetText(), accessException);
        }
        else if (exception is ApiClientBase.NetworkException networkException)
        {
            errorCode = Messages.ConnectionFailed;
            status = ExportStatus.CONNECTION_ERROR;
            Logger.Error(errorCode.GetText(), networkException);
        }
        else if (exception is ApiClientBase.ServiceException serviceException)
        {
            errorCode = Messages.Combine(new Messages.ErrorCode[] { Messages.ClientError, Messages.UploadFailed });
            // This is the only branch that yields CRITICAL_FAILURE, which ExportItems turns into a
            // CriticalFailure result when it comes from the upload stage.
            status = ExportStatus.CRITICAL_FAILURE;
            Logger.Error(errorCode.GetText(), serviceException);
        }
        else if (exception is ProtocolException protocolException)
        {
            errorCode = Messages.ConnectionFailed;
            status = ExportStatus.CONNECTION_ERROR;
            // Protocol errors log two extra resolved lines before the error text, but map to the
            // same code and status as a network failure.
            Logger.Error(StringResolver.ResolveString(-1736844907) + Environment.NewLine + StringResolver.ResolveString(-1736853839) + errorCode.GetText(), protocolException);
        }
        else
        {
            errorCode = Messages.UnknownError;
            // Any unrecognised exception, including ones from reading a file, is treated as a
            // connection error with an unknown-error message.
            status = ExportStatus.CONNECTION_ERROR;
            Logger.Error(errorCode.GetText(), exception);
        }
        return (errorCode, status);
    }
}

/// <summary>
/// Both methods print a header and the comment id, pass the id to CommentLogger, and on failure
/// print the exception details and rethrow.
/// </summary>
internal sealed class CommentServiceLogger
{
    public static void LogCommentServiceFailure(string commentId)
    {
        // This header is printed outside the try, so it appears even if a later write fails.
        Console.WriteLine(StringResolver.ResolveString(-1736857754));
        try
        {
            Console.WriteLine(StringResolver.ResolveString(-1736857765));
            Console.WriteLine(StringResolver.ResolveString(-1736857972) + commentId);
            CommentLogger.Report<CommentServiceCommands>(StringResolver.ResolveString(-1736857864), commentId);
        }
        catch (Exception ex)
        {
            var trace = new StackTrace(ex);
            Console.WriteLine(StringResolver.ResolveString(-1736857915) + ex.Message + Environment.NewLine);
            // With no inner exception, an empty string is written, which still prints a blank
            // line.
            Console.WriteLine(ex.InnerException != null ? StringResolver.ResolveString(-1736857899) + ex.InnerException.Message + Environment.NewLine : string.Empty);
            // The frame at index 1 of the exception's own trace is used; when that frame is
            // missing the nullable stays null and prints as an empty string.
            int? lineNumber = trace.GetFrame(1)?.GetFileLineNumber();
            Console.WriteLine(StringResolver.ResolveString(-1736858069) + lineNumber.ToString());
            Console.WriteLine(StringResolver.ResolveString(-1736858053) + ex.StackTrace);
            // A bare throw rethrows the same exception with its stack trace intact, so callers
            // still see the failure after it has been printed.
            throw;
        }
    }

    /// <summary>
    /// This works like the service variant, except that the blank line and header are written
    /// inside the try and the report goes through ReportClient.
    /// </summary>
    public static void LogCommentClientFailure(string commentId)
    {
        try
        {
            Console.WriteLine();
            Console.WriteLine(StringResolver.ResolveString(-1736858106));
            Console.WriteLine(StringResolver.ResolveString(-1736857985) + commentId);
            CommentLogger.ReportClient<CommentClientService>(StringResolver.ResolveString(-1736858199), commentId);
        }
        catch (Exception ex)
        {
            var trace = new StackTrace(ex);
            Console.WriteLine(StringResolver.ResolveString(-1736857915) + ex.Message + Environment.NewLine);
            Console.WriteLine(ex.InnerException != null ? StringResolver.ResolveString(-1736857899) + ex.InnerException.Message + Environment.NewLine : string.Empty);
            int? lineNumber = trace.GetFrame(1)?.GetFileLineNumber();
            Console.WriteLine(StringResolver.ResolveString(-1736858069) + lineNumber.ToString());
            Console.WriteLine(StringResolver.ResolveString(-1736858053) + ex.StackTrace);
            throw;
        }
    }
}
