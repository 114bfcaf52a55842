/// <summary>
/// Pairs a key string and a value string in one mutable struct.
/// </summary>
public struct TextPair
{
    public string Key;
    public string Value;

    public TextPair(string key, string value)
    {
        this.Key = key;
        this.Value = value;
    }
}
