/// <summary>
/// Debug state is a process-wide static that is not synchronised; it starts false.
/// </summary>
internal static class AppSettings
{
    public static readonly string DefaultLabel = "cyvaNix.Router";

    public static readonly string DefaultTitle = "cyvaNix.Executor";

    public static readonly int MaxItems = 1000;

    public static readonly string DefaultFooter = "CyvaNix";

    private static bool debugEnabled = false;

    public static bool IsDebugEnabled()
    {
        return debugEnabled;
    }

    public static void SetDebugEnabled(bool enabled)
    {
        debugEnabled = enabled;
    }
}
