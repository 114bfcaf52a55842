/// <summary>
/// The status of a ValidationOutcome: written from its factories and from
/// EntryLoader.HandleValidation, which shows a message per status.
/// </summary>
internal enum ValidationStatus
{
    Success,
    Warning,
    Failure,
    Invalid,
    Error
}
