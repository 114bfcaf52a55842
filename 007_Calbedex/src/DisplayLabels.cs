/// <summary>
/// Overrides two label methods of DefaultLabelProvider so each returns a fixed string from
/// ResourceStringLoader.
/// </summary>
internal sealed class DisplayLabels : DefaultLabelProvider
{
    public override string ElementName()
    {
        return ResourceStringLoader.LookupString(1372562284);
    }

    public override string ReferenceElementName()
    {
        return ResourceStringLoader.LookupString(1372562240);
    }
}
