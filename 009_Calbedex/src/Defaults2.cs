/// <summary>
/// Builds a default ServiceChannel from two public static fields that callers may reassign
/// beforehand.
/// </summary>
internal sealed class Defaults2
{
    public static string DefaultCode = StringTable.kjf(1874152383);
    public static string DefaultSuffix = string.Empty;

    public static ServiceChannel CreateDefault()
    {
        return new ServiceChannel(DefaultSuffix, null, DefaultCode);
    }
}
