internal static class AppConfig2
{
	public static readonly string FallbackFontFileSuffix = ResourceStringLoader.LookupString(1372472985);

	/// <summary>
	/// All values except FallbackFontId come from the resource table when the class is first used.
	/// </summary>
	public static readonly string FallbackFontName = ResourceStringLoader.LookupString(1372480690);

	public static readonly int FallbackFontId = 1000;

	public static readonly string FallbackFontKey = ResourceStringLoader.LookupString(1372472969);

	private static bool fallbackFontRegistered;

	public static bool IsFallbackFontRegistered()
	{
		return fallbackFontRegistered;
	}

	public static void SetFallbackFontRegistered(bool value)
	{
		fallbackFontRegistered = value;
	}
}
