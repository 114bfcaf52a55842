/*
 * Turns a text setting into an RPC environment value. Empty or unrecognized text falls back to
 * Prod, and only unrecognized text also logs a warning.
 */
using RpcEnvironment = Calbedex.Plugins.Core.RPC.Environment;

internal static class EnvironmentExtensions
{
    public static RpcEnvironment ParseEnvironment(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return RpcEnvironment.Prod;
        }

        object parsed = null;
        try
        {
            // The parse ignores case, and any exception is swallowed, which leaves parsed null.
            // Enum.Parse also accepts numeric strings, even for values with no named member.
            parsed = System.Enum.Parse(typeof(RpcEnvironment), value, true);
        }
        catch
        {
        }

        if (parsed is RpcEnvironment)
        {
            return (RpcEnvironment)parsed;
        }

        Logger.LogWarning(ResourceStringLoader.LookupString(1372549738) + value + ResourceStringLoader.LookupString(1372549702), null);
        return RpcEnvironment.Prod;
    }

    public static RpcEnvironment ParseEnvironment(this CadModel model)
    {
        return ParseEnvironment(model.GetValue());
    }
}
