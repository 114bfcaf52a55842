/// <summary>
/// Several names share one value, such as 16 for Error, Hand and Stop, so they compare equal.
/// </summary>
public enum MessageIcon
{
    None = 0,
    Error = 16,
    Hand = 16,
    Stop = 16,
    Question = 32,
    Exclamation = 48,
    Warning = 48,
    Asterisk = 64,
    Information = 64
}
