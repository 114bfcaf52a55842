/// <summary>
/// Stores two strings set once by the constructor, filename then format, and read through GetFirst
/// and GetSecond. ToString returns first + " [" + second, so ("a.pdf", "PDF") gives "a.pdf [PDF".
/// </summary>
internal sealed class PairLabel
{
    private string first;

    private string second;

    public PairLabel(string filename, string format)
    {
        SetFirst(filename);
        SetSecond(format);
    }

    public string GetFirst()
    {
        return first;
    }

    private void SetFirst(string e)
    {
        first = e;
    }

    public string GetSecond()
    {
        return second;
    }

    private void SetSecond(string e)
    {
        second = e;
    }

    public override string ToString()
    {
        return GetFirst() + " [" + GetSecond();
    }
}
