/// <summary>
/// Request for one folder within a project.
/// </summary>
internal sealed class FolderRequest : aee<bge>
{
    public long ProjectID;
    public long FolderID;
}
