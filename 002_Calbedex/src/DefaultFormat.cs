/// <summary>
/// A format that is never hidden, whose label is resolved by a fixed numeric key.
/// </summary>
internal sealed class DefaultFormat : FormatBase
{
    public override string GetLabel()
    {
        return StringResolver.ResolveString(-1736911974);
    }

    public override bool IsHidden()
    {
        return false;
    }
}
