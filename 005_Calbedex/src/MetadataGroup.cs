/*
 * Metadata group with an id, a nullable parent id, a write flag, and lists of ids for required
 * drawing and model metadata.
 */
using System.Collections.Generic;

internal sealed class MetadataGroup
{
    public long ID;
    public long? ParentID;
    public string Name;
    public bool CanWrite;
    public List<long> RequiredDrawingMetadata;
    public List<long> RequiredModelMetadata;
}
