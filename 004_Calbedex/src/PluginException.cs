/*
 * Base exception carrying a native error code with its message; protected constructors mean only
 * subclasses create instances.
 */
using System;

public class PluginException : Exception
{
    public readonly NativeErrorCode Details;
    public readonly string Label = StringTable.Get(-1170452847);

    protected PluginException(string message, NativeErrorCode category) : base(message)
    {
        Details = category;
    }

    protected PluginException(string message, NativeErrorCode category, Exception inner) : base(message, inner)
    {
        Details = category;
    }
}
