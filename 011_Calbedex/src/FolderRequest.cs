/// <summary>
/// Request built on the generic entity base for drawing records, carrying a project id and a folder
/// id.
/// </summary>
internal sealed class FolderRequest : EntityBase<DrawingRecord>
{
    public long ProjectID;
    public long FolderID;
}
