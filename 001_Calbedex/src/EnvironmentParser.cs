/*
 * Turns a text setting into an RPC Environment value, falling back to Prod for empty or unparsable
 * text, and offers the same parse as an extension on config-change arguments.
 */
using Calbedex.Plugins.Core.RPC;
using System;
using Environment = Calbedex.Plugins.Core.RPC.Environment;

internal static class EnvironmentParser
{
    public static Environment ParseEnvironment(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return Environment.Prod;
        }

        // A parse exception is swallowed and leaves obj null, so the type check below fails and
        // the rejected text is logged before Prod is returned.
        object obj = null;
        try
        {
            obj = Enum.Parse(typeof(Environment), text, ignoreCase: true);
        }
        catch
        {
        }

        if (obj is Environment)
        {
            return (Environment)obj;
        }

        FileLogger.Error("Invalid Rpc url. The value " + text + " is not accepted.", null);
        return Environment.Prod;
    }

    public static Environment ParseEnvironment(this ConfigChangedEventArgs args)
    {
        return ParseEnvironment(args.GetValue());
    }
}
