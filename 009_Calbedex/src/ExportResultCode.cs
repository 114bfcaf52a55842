/// <summary>
/// Outcome of an export step shown to the user.
/// </summary>
public enum ExportResultCode
{
    Unknown,
    Success,
    Warning,
    Error,
    Unavailable,
    MultipleSelections,
    UseFreeblization,
}
