/// <summary>
/// A PluginItem whose only change is an element name taken from the resource strings.
/// </summary>
internal class NamedItem : PluginItem
{
    public override string ElementName
    {
        get { return ResourceStringLoader.LookupString(1372563058); }
    }
}
