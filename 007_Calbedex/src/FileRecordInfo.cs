/// <summary>
/// Plain holder of three longs and three strings. Each has a get and set pair that reads or writes
/// its field directly with no checks. Unset longs read as 0 and unset strings as null.
/// </summary>
internal sealed class FileRecordInfo
{
    private long _sizeBytes;
    private long _revision;
    private string _title;
    private long _timestamp;
    private string _code;
    private string _description;

    public long GetSizeBytes() => _sizeBytes;

    public void SetSizeBytes(long value) => _sizeBytes = value;

    public long GetRevision() => _revision;

    public void SetRevision(long value) => _revision = value;

    public string GetTitle() => _title;

    public void SetTitle(string value) => _title = value;

    public long GetTimestamp() => _timestamp;

    public void SetTimestamp(long value) => _timestamp = value;

    public string GetCode() => _code;

    public void SetCode(string value) => _code = value;

    public string GetDescription() => _description;

    public void SetDescription(string value) => _description = value;
}
