/// <summary>
/// Status of an older-style platform response.
/// </summary>
public enum LegacyStatus
{
    Ok,
    Warning,
    Error
}
