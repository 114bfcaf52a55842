/// <summary>
/// A mutable value type holding two strings set by its constructor.
/// </summary>
public struct StringPair
{
    public string First;
    public string Second;

    public StringPair(string first, string second)
    {
        First = first;
        Second = second;
    }
}
