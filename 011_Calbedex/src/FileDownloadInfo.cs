/// <summary>
/// Operation result extended with what a download needs: URL, file name, native id, discipline id
/// and checksum.
/// </summary>
internal sealed class FileDownloadInfo : OperationResult
{
    public string DownloadUrl;
    public string FileName;
    public string NativeId;
    public long DisciplineId;
    public string CheckSum;
}
