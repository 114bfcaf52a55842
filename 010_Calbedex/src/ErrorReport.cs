/// <summary>
/// Carries a file GUID with warning, error and server-error message strings.
/// </summary>
internal sealed class ErrorReport
{
    public string FileGuid { get; set; }
    public string Warning { get; set; }
    public string Error { get; set; }
    public string ServerError { get; set; }
}
