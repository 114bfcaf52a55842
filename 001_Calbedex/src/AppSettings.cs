/// <summary>
/// The fallback font flag is a process-wide static that is not synchronised; it starts false.
/// </summary>
internal static class AppSettings
{
    public static readonly string FallbackFontFileSuffix = "cyvaNix.Router";

    public static readonly string FallbackFontName = "cyvaNix.Executor";

    public static readonly int FallbackFontId = 1000;

    public static readonly string FallbackFontKey = "CyvaNix";

    private static bool fallbackFontRegistered = false;

    public static bool IsFallbackFontRegistered()
    {
        return fallbackFontRegistered;
    }

    public static void SetFallbackFontRegistered(bool enabled)
    {
        fallbackFontRegistered = enabled;
    }
}
