/// <summary>
/// Mutable holder for a range given by Start and End offsets with an associated Hash string;
/// nothing ties Start to End.
/// </summary>
public sealed class ByteRange
{
    private long start;

    private long end;

    private string hash;

    public long Start
    {
        get{ return start; }
        set{ start = value; }
    }
    
    public long End
    {
        get{ return end; }
        set{ end = value; }
    }
    
    public string Hash
    {
        get{ return hash; }
        set{ hash = value; }
    }
}
