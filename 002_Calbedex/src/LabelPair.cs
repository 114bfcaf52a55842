/// <summary>
/// Mutable key and value pair of strings with public fields.
/// </summary>
public struct LabelPair
{
    public string Key;
    public string Value;

    public LabelPair(string key, string value)
    {
        Key = key;
        Value = value;
    }
}
