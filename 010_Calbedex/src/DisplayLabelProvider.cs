/// <summary>
/// Returns one resource string, looked up by a single key, as both the display label and the
/// tooltip.
/// </summary>
public sealed class DisplayLabelProvider : DisplayProviderBase
{
    public override string GetDisplayLabel()
    {
        return ResourceStrings.pjw(-833982073);
    }

    public override string GetTooltip()
    {
        return ResourceStrings.pjw(-833982073);
    }
}
