/*
 * A plain data holder for a command: the kind, the steps to export, a label and a reference. Two
 * factory methods fill all four public fields in one call, and callers can change them afterwards.
 */
using System.Collections.Generic;

public sealed class CommandRequest
{
    public ExportState Kind;

    public List<ExportStep> Entries;

    public string Label;

    public string Reference;

    /// <summary>
    /// Starts a request as Pending with an empty label. The entries list is stored as given, not
    /// copied, so later changes by the caller show up in the request.
    /// </summary>
    public static CommandRequest Create(string reference, List<ExportStep> entries)
    {
        var retVal = new CommandRequest();
        retVal.Entries = entries;
        retVal.Kind = ExportState.Pending;
        retVal.Label = string.Empty;
        retVal.Reference = reference;
        return retVal;
    }

    /// <summary>
    /// Unlike Create, the kind and label come from the caller. Neither method checks for null
    /// arguments.
    /// </summary>
    public static CommandRequest CreateWithKind(ExportState kind, string label, List<ExportStep> entries,
        string reference)
    {
        var retVal = new CommandRequest();
        retVal.Entries = entries;
        retVal.Kind = kind;
        retVal.Label = label;
        retVal.Reference = reference;
        return retVal;
    }
}
