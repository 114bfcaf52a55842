/// <summary>
/// Builds text from tls, adding a looked-up suffix when tlv is true and looked-up text on both
/// sides when tlt is true.
/// </summary>
internal static class CciStringExtensions
{
    public static string ToDisplayString(this cci item)
    {
        string text = item.tls + (item.tlv ? ResourceStringLoader.LookupString(1372478317) : string.Empty);
        if (!item.tlt)
        {
            return text;
        }
        return ResourceStringLoader.LookupString(1372496022) + text + ResourceStringLoader.LookupString(1372481404);
    }
}
