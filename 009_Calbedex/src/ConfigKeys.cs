internal sealed class ConfigKeys : ConstantsBase
{
    public ConfigKeys(string message) : base(message, ExportErrorCode.MissingDll)
    {
    }

	private static readonly string configKey = StringTable.kjf(1874134928);
}
