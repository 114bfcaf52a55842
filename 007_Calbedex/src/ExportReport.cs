/*
 * Holds the outcome of one export step: a status, a message text, a cancel flag, an optional
 * message source, optional string properties and an optional item reference. Each static factory
 * fills only some of these fields, so the rest keep their default values. A caller must pick the
 * factory that sets the fields its reader will look at.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class ExportReport
{
    public string Message;

    public ExportStatus Status;

    public MessageFactory.IMessage Source;

    public bool IsCancelled;

    public Dictionary<string, string> Properties;

    public ItemReference Data;

    /// <summary>
    /// Status is always the fixed cast value 10, and Source and Properties stay null. The nullable
    /// index is stored in a new ItemReference, so null becomes a reference whose Index is null.
    /// </summary>
    public static ExportReport Create(bool isCancelled, string message, int? index)
    {
        return new ExportReport
        {
            Message = message,
            IsCancelled = isCancelled,
            Status = (ExportStatus)10,
            Data = new ItemReference
            {
                Index = index
            }
        };
    }

    public static ExportReport Build(ExportStatus status, MessageFactory.IMessage source, bool isCancelled, string message)
    {
        return new ExportReport
        {
            Message = message,
            IsCancelled = isCancelled,
            Status = status,
            Source = source
        };
    }

    /// <summary>
    /// Same as the shorter Build overload, but it also stores the given properties dictionary as
    /// passed.
    /// </summary>
    public static ExportReport Build(ExportStatus status, MessageFactory.IMessage source, Dictionary<string, string> properties, bool isCancelled, string message)
    {
        return new ExportReport
        {
            Message = message,
            IsCancelled = isCancelled,
            Status = status,
            Source = source,
            Properties = properties
        };
    }

    public static ExportReport CreateFailure(MessageFactory.IMessage source, string message)
    {
        // The caller's source is replaced by a composite of that source followed by
        // MessageFactory.tfc, in that order.
        source = MessageFactory.CompositeFromArray(new MessageFactory.IMessage[] { source, MessageFactory.tfc });
        return new ExportReport
        {
            Message = message,
            IsCancelled = false,
            Status = ExportStatus.CRITICAL_FAILURE,
            Source = source
        };
    }

    public static ExportReport CreateFromPayload(ExportStatus status, ItemReference data)
    {
        // Message is set to an empty string rather than null, and IsCancelled is always false.
        return new ExportReport
        {
            Message = string.Empty,
            IsCancelled = false,
            Status = status,
            Data = data
        };
    }
}
