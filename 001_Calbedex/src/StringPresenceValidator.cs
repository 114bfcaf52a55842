/// <summary>
/// String validator with private helpers that test for control characters and render a message
/// through ErrorCatalog.
/// </summary>
internal sealed class StringPresenceValidator : ValidatorBase<string>
{
    private bool HasNoControlChar(string value)
    {
        return !PathUtils.ContainsControlChar(value);
    }

    private static string Normalize(string message)
    {
        return ErrorCatalog.gda(message).Render();
    }
}
