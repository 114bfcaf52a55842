using System;

/// <summary>
/// An export that failed: a view that could not be exported or read back, or a converter run that
/// ended with an unknown exit code.
/// </summary>
public class ExportException2 : Exception
{
    public ExportException2(string message) : base(message)
    {
    }

    public ExportException2(string message, Exception inner) : base(message, inner)
    {
    }
}
