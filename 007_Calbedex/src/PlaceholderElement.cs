/// <summary>
/// Resource type whose only member is a key looked up once at type initialization.
/// </summary>
internal sealed class PlaceholderElement : ResourceBase
{
    private static readonly string resourceKey = ResourceStringLoader.LookupString(1372516372);
}
