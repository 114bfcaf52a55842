/*
 * Folder tree node with its id, a nullable parent id, a name, a write flag and two lists of
 * required metadata ids for drawings and models.
 */
using System.Collections.Generic;

internal sealed class FolderNode
{
    public long ID;
    public long? ParentID;
    public string Name;
    public bool CanWrite;
    public List<long> RequiredDrawingMetadata;
    public List<long> RequiredModelMetadata;
}
