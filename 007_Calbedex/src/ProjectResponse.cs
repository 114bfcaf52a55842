/// <summary>
/// Holds a project ID and a message through plain properties, which default to zero and null.
/// </summary>
internal sealed class ProjectResponse : EntityBase<UploadLogRecord>
{
    private long projectId;
    private string message;

    public long ProjectID
    {
        get { return projectId; }
        set { projectId = value; }
    }

    public string Message
    {
        get { return message; }
        set { message = value; }
    }
}
