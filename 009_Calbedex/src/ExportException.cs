using System;

/// <summary>
/// A print job that cannot be laid out: no models, no output folder, or a scale or extent that the
/// settings do not allow.
/// </summary>
public class ExportException : Exception
{
    public ExportException(string message) : base(message)
    {
    }

    public ExportException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
