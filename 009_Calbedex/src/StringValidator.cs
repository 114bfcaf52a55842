using FluentValidation;

/// <summary>
/// A string passes only if it has no control characters.
/// </summary>
internal sealed class StringValidator : ValidatorBase<string>
{
    /// <summary>
    /// The name must end with one of the extensions the project accepts.
    /// </summary>
    public StringValidator(System.Collections.Generic.List<string> extensions)
    {
        RuleFor(value => value).MustEndWithAnyOf(extensions);
        RuleFor(value => value).Must(IsValid);
    }

    private bool IsValid(string value)
    {
        return !PathHelpers.HasControlChar(value);
    }
}
