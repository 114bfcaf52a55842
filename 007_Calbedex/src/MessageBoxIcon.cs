/// <summary>
/// Icon codes in which several names share one value, so those names compare equal.
/// </summary>
public enum MessageBoxIcon {
    None = 0,
    Stop = 16,
    Warning = 48,
    Question = 32,
    Exclamation = 48,
    Information = 64,
    Asterisk = 64,
    Error = 16,
    Hand = 16,
}
