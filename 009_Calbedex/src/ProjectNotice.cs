/// <summary>
/// Entity pairing a numeric project ID with a message string.
/// </summary>
internal sealed class ProjectNotice : EntityBase<UploadLogEntry>
{
    public long ProjectID { get; set; }

    public string Message { get; set; }
}
