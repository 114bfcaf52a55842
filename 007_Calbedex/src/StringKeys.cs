/// <summary>
/// Holds a default key string, loaded from resources when the class is first used.
/// </summary>
internal sealed class StringKeys
{
    public static string DefaultKey = ResourceStringLoader.LookupString(1372527499);
}
