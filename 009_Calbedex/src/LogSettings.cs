using System;

/// <summary>
/// IsEnabled is nullable, so a null value can mean "not set" as distinct from an explicit false.
/// </summary>
public struct LogSettings
{
    public Action<string, Exception> ErrorHandler;
    public bool? IsEnabled;
    public Uri LogUri;
}
