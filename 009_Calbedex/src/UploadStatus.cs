/// <summary>
/// Result of one upload held as plain text fields: a file GUID string, a warning, an error and a
/// server error, each null until set.
/// </summary>
internal sealed class UploadStatus
{
    private string fileGuid;

    private string warning;

    private string error;

    private string serverError;

    public string FileGuid
    {
        get{ return fileGuid; }
        set{ fileGuid = value; }
    }
    
    public string Warning
    {
        get{ return warning; }
        set{ warning = value; }
    }
    
    public string Error
    {
        get{ return error; }
        set{ error = value; }
    }
    
    public string ServerError
    {
        get{ return serverError; }
        set{ serverError = value; }
    }
}
