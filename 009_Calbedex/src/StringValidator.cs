/// <summary>
/// A string passes only if it has no control characters.
/// </summary>
internal sealed class StringValidator : ValidatorBase<string>
{
    private bool IsValid(string value)
    {
        return !PathHelpers.HasControlChar(value);
    }
}
