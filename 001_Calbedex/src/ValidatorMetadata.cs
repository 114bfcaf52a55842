/// <summary>
/// Returns fixed resolved strings as the element names for creation and lookup.
/// </summary>
internal sealed class ValidatorMetadata : LabelProvider
{
    public override string CreateElementName()
    {
        return StringResolver.Resolve(539622847);
    }

    public override string GetElementName()
    {
        return StringResolver.Resolve(539622827);
    }
}
