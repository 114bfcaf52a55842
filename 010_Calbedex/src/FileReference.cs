/// <summary>
/// Identifies a file by its name, a GUID string and a folder id.
/// </summary>
internal sealed class FileReference
{
    public string FileName;
    public string GUID;
    public long FolderID;
}
