/// <summary>
/// FileOperationResult that also carries a readable and writable upload log id.
/// </summary>
internal sealed class UploadLogEntry : FileOperationResult
{
    private long uploadLogId;

    public long UploadLogID
    {
        get => uploadLogId;
        set => uploadLogId = value;
    }
}
