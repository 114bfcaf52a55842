/// <summary>
/// Mutable pair of two strings, set through the primary constructor.
/// </summary>
public struct StringPair(string first, string second)
{
    public string First = first;
    public string Second = second;
}
