/*
 * Holds a model record with its entries, raw payload, name, version, count, title and description,
 * plus a private revision read and written through GetRevision and SetRevision.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

internal sealed class ModelRecord
{
    int revision;

    public List<ModelEntry>? Entries;

    public byte[]? Payload;

    public string? Name;

    [DataMember(IsRequired = false)]
    public int? Version;

    public int? Count;

    public string? Title;

    [DataMember(IsRequired = false)]
    public string? Description;

    public int GetRevision()
    {
        return revision;
    }

    public void SetRevision(int count)
    {
        revision = count;
    }
}
