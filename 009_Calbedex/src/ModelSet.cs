/// <summary>
/// The platform's answer to a FileReference request: where the file is downloaded from and the
/// identity it is kept under (as 007's RemoteFileInfo has them).
/// </summary>
internal sealed class ModelSet : FileOperationResult
{
    public string DownloadUrl;
    public string FileName;
    public string NativeId;
    public long DisciplineId;
    public string CheckSum;
}
