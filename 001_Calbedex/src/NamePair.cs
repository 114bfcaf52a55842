/// <summary>
/// Mutable pair of two strings, First and Second, copied on assignment.
/// </summary>
public struct NamePair
{
    public string First;
    public string Second;

    public NamePair(string first, string second)
    {
        First = first;
        Second = second;
    }
}
