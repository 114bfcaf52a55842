/// <summary>
/// Plugin item with the fixed Name "x-user-agent" and a Title looked up from resources.
/// </summary>
sealed class TitleProvider : PluginItem
{
    public override string Name { get { return "x-user-agent"; } }
    public override string Title { get => ResourceStringLoader.LookupString(1372563075); }
}
