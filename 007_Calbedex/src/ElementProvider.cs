/// <summary>
/// A resource type whose only content is a static key string, loaded once when the class is first
/// used.
/// </summary>
internal sealed class ElementProvider : ResourceBase
{
	private static readonly string ResourceKey = ResourceStringLoader.LookupString(1372520119);
}
