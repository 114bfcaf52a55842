internal static class AppConfig2
{
	public static readonly string BaseUrl = ResourceStringLoader.LookupString(1372472985);

	/// <summary>
	/// All values except MaxItems come from the resource table when the class is first used.
	/// </summary>
	public static readonly string AuthKey = ResourceStringLoader.LookupString(1372480690);

	public static readonly int MaxItems = 1000;

	public static readonly string DefaultName = ResourceStringLoader.LookupString(1372472969);

	private static bool debugMode;

	public static bool IsDebugMode()
	{
		return debugMode;
	}

	public static void SetDebugMode(bool value)
	{
		debugMode = value;
	}
}
