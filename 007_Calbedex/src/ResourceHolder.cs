/// <summary>
/// Holds one string, fetched by numeric id when the type initializes.
/// </summary>
internal sealed class ResourceHolder : ResourceBase
{
    private static readonly string resourceText = ResourceStringLoader.LookupString(1372516641);
}
