/// <summary>
/// Public holder of two longs and three strings. Each is read and written through a get and set
/// pair with no checks, and unset values stay at 0 or null.
/// </summary>
public sealed class ProjectRecordInfo
{
    private long _ordinal;
    private long _count;
    private string _label;
    private string _tag;
    private string _note;

    public long GetOrdinal() => _ordinal;

    public void SetOrdinal(long value) => _ordinal = value;

    public long GetCount() => _count;

    public void SetCount(long value) => _count = value;

    public string GetLabel() => _label;

    public void SetLabel(string value) => _label = value;

    public string GetTag() => _tag;

    public void SetTag(string value) => _tag = value;

    public string GetNote() => _note;

    public void SetNote(string value) => _note = value;
}
