/// <summary>
/// A mutable struct holding a string key and its string value.
/// </summary>
public struct NameValuePair
{
    public string Key;
    public string Value;

    public NameValuePair(string key, string value)
    {
        this.Key = key;
        this.Value = value;
    }
}
