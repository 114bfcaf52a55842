/// <summary>
/// Resource class whose private resource key is read once from the resource string table during
/// type initialization.
/// </summary>
internal sealed class PluginConstants : ResourceBase
{
    private static readonly string ResourceKey = ResourceStringLoader.LookupString(1372516463);
}
