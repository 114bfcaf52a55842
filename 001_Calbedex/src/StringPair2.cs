/// <summary>
/// Two strings held by value; fields are public and mutable.
/// </summary>
public struct StringPair2
{
    public string First;
    public string Second;

    public StringPair2(string s1, string s2)
    {
        this.First = s1;
        this.Second = s2;
    }
}
