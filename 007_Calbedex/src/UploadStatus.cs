/// <summary>
/// Four settable strings: a file GUID and warning, error and server error texts.
/// </summary>
internal sealed class UploadStatus
{
    public string FileGuid { get; set; }

    public string Warning { get; set; }

    public string Error { get; set; }

    public string ServerError { get; set; }
}
