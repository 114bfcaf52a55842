/// <summary>
/// Mutable key and value strings.
/// </summary>
internal sealed class NameValuePair
{
    public string Key;
    public string Value;
}
