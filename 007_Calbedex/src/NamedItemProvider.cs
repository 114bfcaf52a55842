/// <summary>
/// Plugin item whose name and description both come from the resource string table.
/// </summary>
internal sealed class NamedItemProvider : PluginItem
{
    public override string Name => ResourceStringLoader.LookupString(1372563039);

    public override string Description => ResourceStringLoader.LookupString(1372562997);
}
