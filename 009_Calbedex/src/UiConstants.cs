using System;

internal static class UiConstants
{
    public static readonly string FallbackFontFileSuffix = StringTable.kjf(1874178343);
    public static readonly string FallbackFontName = StringTable.kjf(1874170631);
    public static readonly int FallbackFontId = 1000;
    public static readonly string FallbackFontKey = StringTable.kjf(1874178263);

    /// <summary>
    /// Static and shared across all callers in the process; it starts unregistered.
    /// </summary>
    private static bool _fallbackFontRegistered = false;

    public static bool IsFallbackFontRegistered()
    {
        return _fallbackFontRegistered;
    }

    public static void SetFallbackFontRegistered(bool value)
    {
        _fallbackFontRegistered = value;
    }
}
