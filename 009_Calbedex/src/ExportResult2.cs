using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class ExportResult2
{
    public ExportStatus Status;
    public MessageCatalog.IMessage Data;
    public string Message;
    public bool Success;
    public Dictionary<string, string> Metadata;
    public SelectionState2 Options;

    public static ExportResult2 CreateWithLimit(bool success, string message, int? limit)
    {
        ExportResult2 upload = new ExportResult2();
        upload.Message = message;
        upload.Success = success;
        // The status is always PARAMETER_MAP_UPLOADED. The limit is stored as Options.Index and
        // may be null.
        upload.Status = ExportStatus.PARAMETER_MAP_UPLOADED;
        upload.Options = new SelectionState2() { Index = limit };

        return upload;
    }

    public static ExportResult2 CreateWithFlag(ExportStatus uploadStatus, MessageCatalog.IMessage data, bool value, string exceptionMessage)
    {
        ExportResult2 upload = new ExportResult2();
        upload.Message = exceptionMessage;
        upload.Success = value;

        upload.Status = uploadStatus;
        upload.Data = data;

        return upload;
    }

    public static ExportResult2 CreateFailure(MessageCatalog.IMessage errors, string exceptionMessage)
    {
        // The caller's messages come first and the fixed MessageTemplate056 is appended after
        // them.
        errors = MessageCatalog.CreateFromMessagesArray(new MessageCatalog.IMessage[] { errors, MessageCatalog.MessageTemplate056 });
        ExportResult2 upload = new ExportResult2();
        upload.Message = exceptionMessage;
        upload.Success = false;
        upload.Status = ExportStatus.CRITICAL_FAILURE;
        upload.Data = errors;
        return upload;
    }

    public static ExportResult2 CreateWithValues(ExportStatus exportStatus, MessageCatalog.IMessage data, Dictionary<string, string> extendedProperties, bool value, string exceptionMessage)
    {
        ExportResult2 upload = new ExportResult2();
        upload.Message = exceptionMessage;
        upload.Success = value;

        upload.Status = exportStatus;

        upload.Data = data;
        upload.Metadata = extendedProperties;

        return upload;
    }

    public static ExportResult2 CreateWithSettings(ExportStatus exportStatus, SelectionState2 options)
    {
        ExportResult2 upload = new ExportResult2();
        // Results built from settings always report failure and carry an empty message.
        upload.Success = false;
        upload.Message = string.Empty;

        upload.Status = exportStatus;

        upload.Options = options;

        return upload;
    }
}
