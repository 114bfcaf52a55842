/// <summary>
/// Holds an upload target's numeric id, name and guid string as plain fields behind get and set
/// method pairs; nothing is validated, so unset strings stay null and the id stays zero.
/// </summary>
internal sealed class PageMetadata : IUploadTarget
{
    private long targetId;
    private string targetName;
    private string targetGuid;

    public long GetTargetId()
    {
        return targetId;
    }

    public void SetTargetId(long value)
    {
        targetId = value;
    }

    public string GetTargetName()
    {
        return targetName;
    }

    public void SetTargetName(string value)
    {
        targetName = value;
    }

    public string GetTargetGuid()
    {
        return targetGuid;
    }

    public void SetTargetGuid(string value)
    {
        targetGuid = value;
    }
}
