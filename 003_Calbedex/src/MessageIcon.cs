
/// <summary>
/// Several names share a value (16, 48, 64), so ToString on such a value may return any of its
/// aliases.
/// </summary>
public enum MessageIcon : int
{
    None = 0,
    Error = 16,
    Hand = 16,
    Stop = 16,
    Question = 32,
    Exclamation = 48,
    Warning = 48,
    Asterisk = 64,
    Information = 64,
}
