/*
 * Holds an export status and a message, both set once by the constructor into readonly fields and
 * read back through GetStatus and the Message property.
 */
using System.Runtime.Serialization;

#region Modes and ViewModels

internal sealed class ExportResult
{
    private readonly Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus status;
    private readonly MessageFactory.IMessage message;

    public ExportResult(
        MessageFactory.IMessage _message,
        Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus _exportStatus)
    {
        message = _message;
        status = _exportStatus;
    }
    public Calbedex.Plugins.Core.Upload.RPC.Models.ExportStatus GetStatus()
    {
        return this.status;
    }
    public MessageFactory.IMessage Message { get => message; }
}

#endregion
