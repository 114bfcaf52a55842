/*
 * Mutable holder for transfer progress: received and total byte counts, an offset, an optional
 * label and a metadata dictionary. Nothing relates the values to each other.
 */
using System.Collections.Generic;

internal sealed class TransferState
{
    private long bytesReceived;

    private long bytesTotal;

    private long offset;

    private string? label;

    /// <summary>
    /// No code here initializes this field, so GetMetadata returns null until SetMetadata is
    /// called.
    /// </summary>
    private Dictionary<string, EntityId?> metadata;

    public long BytesReceived
    {
        get => bytesReceived;
        set => bytesReceived = value;
    }

    public long BytesTotal
    {
        get => bytesTotal;
        set => bytesTotal = value;
    }

    public long GetOffset()
    {
        return offset;
    }

    public void SetOffset(long value)
    {
        offset = value;
    }

    public string? GetLabel()
    {
        return label;
    }

    public void SetLabel(string? value)
    {
        label = value;
    }

    public Dictionary<string, EntityId?> GetMetadata()
    {
        return metadata;
    }

    public void SetMetadata(Dictionary<string, EntityId?> value)
    {
        metadata = value;
    }
}
