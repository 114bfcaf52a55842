using System;

internal static class UiConstants
{
    public static readonly string PrimaryLabel = StringTable.kjf(1874178343);
    public static readonly string SecondaryLabel = StringTable.kjf(1874170631);
    public static readonly int MaxBatchSize = 1000;
    public static readonly string TitleLabel = StringTable.kjf(1874178263);

    /// <summary>
    /// Static and shared across all callers in the process; it starts unsuppressed.
    /// </summary>
    private static bool _suppressed = false;

    public static bool IsSuppressed()
    {
        return _suppressed;
    }

    public static void SetSuppressed(bool value)
    {
        _suppressed = value;
    }
}
