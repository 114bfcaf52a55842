/// <summary>
/// Script argument with a key, a value, and required and read-only flags.
/// </summary>
internal sealed class ScriptArgs
{
    public string Key;
    public string Value;
    public bool IsRequired;
    public bool IsReadOnly;
}
