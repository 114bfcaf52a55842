/// <summary>
/// Describes one custom column as a key and value plus required and read-only flags, which default
/// to null and false.
/// </summary>
internal sealed class CustomColumnInfo
{
    public string Key;
    public string Value;
    public bool IsRequired;
    public bool IsReadOnly;
}
