/*
 * Turns a mode string into a deployment environment, falling back to Prod.
 */
using System;

internal static class ModeParser
{
    public static DeploymentEnvironment ParseMode(string mode)
    {
        // Null or empty input goes straight to Prod without a warning.
        if (string.IsNullOrEmpty(mode))
            return DeploymentEnvironment.Prod;

        object parsed = null;
        try
        {
            // The match ignores case, and a failed parse throws, which is swallowed here.
            parsed = Enum.Parse(typeof(DeploymentEnvironment), mode, true);
        }
        catch
        {
        }

        if (parsed is DeploymentEnvironment environment)
            return environment;

        // A warning naming the given mode is logged before the fallback.
        FileLogger.Warn(StringTable.Get(1874101326) + mode + StringTable.Get(1874101362), null);
        return DeploymentEnvironment.Prod;
    }

    public static DeploymentEnvironment ParseMode(this TextEventArgs args)
    {
        return ParseMode(args.GetLabel());
    }
}
