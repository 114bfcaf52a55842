internal sealed class DisplayLabels : DefaultLabelProvider
{
    /// <summary>
    /// Both overrides only return looked-up strings and keep no state.
    /// </summary>
    public override string __n4d715510e9ffea55aa1542ab()
    {
        return ResourceStringLoader.LookupString(1372562284);
    }

    public override string __n01709186dec773af5841930b()
    {
        return ResourceStringLoader.LookupString(1372562240);
    }
}
