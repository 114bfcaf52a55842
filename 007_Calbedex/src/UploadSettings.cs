/// <summary>
/// Per-project upload options: the project ID, three flags, and the allowed drawing and model file
/// extensions, all held as plain auto-properties with no checks.
/// </summary>
internal sealed class ProjectUploadSettings : FileOperationResult
{
    public long ProjectID
    {
        get;
        set;
    }

    public bool HasBoxPage
    {
        get;
        set;
    }

    public bool UploadAllHiddden
    {
        get;
        set;
    }

    public bool BoxUploadRequired
    {
        get;
        set;
    }

    public string[] AllowedDrawingExtension
    {
        get;
        set;
    }

    public string[] AllowedModelExtension
    {
        get;
        set;
    }
}
