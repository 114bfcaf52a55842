/// <summary>
/// CreateModel builds a ServiceChannel from the mutable statics Prefix and DisplayName, passing
/// null between them.
/// </summary>
internal sealed class ModelDefaults
{
    public static string DisplayName = ResourceStringLoader.LookupString(1372503329);
    public static string Prefix = string.Empty;

    public static ServiceChannel CreateModel()
    {
        return new ServiceChannel(Prefix, null, DisplayName);
    }
}
