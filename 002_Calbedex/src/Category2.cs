/// <summary>
/// Closed set of five named values: the private constructor lets only the static fields create
/// instances, each taking its name from a resolved string. Name keeps the resolved casing, while
/// ToString returns it lowercased using the current culture.
/// </summary>
public sealed class Category2
{
    private string _value;

    private Category2(string value)
    {
        Name = value;
    }

    public static readonly Category2 Primary = new Category2(StringResolver.ResolveString(-1736919358));
    public static readonly Category2 Secondary = new Category2(StringResolver.ResolveString(-1736962993));
    public static readonly Category2 Tertiary = new Category2(StringResolver.ResolveString(-1736962984));
    public static readonly Category2 Quaternary = new Category2(StringResolver.ResolveString(-1736963156));
    public static readonly Category2 Quinary = new Category2(StringResolver.ResolveString(-1736963161));

    public string Name
    {
        get { return _value; }
        private set { _value = value; }
    }

    public override string ToString()
    {
        return Name.ToLower();
    }
}
