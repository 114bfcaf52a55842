/// <summary>
/// Mutable holder pairing a Key string with a Value string, with no checks on either.
/// </summary>
internal sealed class NamedValue
{
    string _v, _n;

    public string Value { get { return _v; } set { _v = value; } }
    public string Key { get { return _n; } set { _n = value; } }
}
