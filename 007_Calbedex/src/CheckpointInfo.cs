/// <summary>
/// Holds a checkpoint's version number and hash string behind plain get and set methods, with no
/// checks on either value.
/// </summary>
public sealed class CheckpointInfo
{
    private long version;
    private string hash;

    public long GetVersion()
    {
        return version;
    }

    public void SetVersion(long value)
    {
        version = value;
    }

    public string GetHash()
    {
        return hash;
    }

    public void SetHash(string value)
    {
        hash = value;
    }
}
