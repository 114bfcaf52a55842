/// <summary>
/// Plain holder for one entry's size, offset, label, timestamp, source and destination, each in a
/// private field with a getter and setter. The setters only assign, with no checks, so the strings
/// stay null and the numbers stay zero until they are set.
/// </summary>
internal sealed class FileMetadata
{
    private long _size;

    private long _offset;

    private string _label;

    private long _timestamp;

    private string _source;

    private string _destination;

    public long GetSize()
    {
        return _size;
    }

    public void SetSize(long size)
    {
        _size = size;
    }

    public long GetOffset()
    {
        return _offset;
    }

    public void SetOffset(long offset)
    {
        _offset = offset;
    }

    public string GetLabel()
    {
        return _label;
    }

    public void SetLabel(string label)
    {
        _label = label;
    }

    public long GetTimestamp()
    {
        return _timestamp;
    }

    public void SetTimestamp(long timestamp)
    {
        _timestamp = timestamp;
    }

    public string GetSource()
    {
        return _source;
    }

    public void SetSource(string source)
    {
        _source = source;
    }

    public string GetDestination()
    {
        return _destination;
    }

    public void SetDestination(string destination)
    {
        _destination = destination;
    }
}
