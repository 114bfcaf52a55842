using System;

/// <summary>
/// Logging hooks that can be swapped at runtime, plus the log file path.
/// </summary>
internal interface ILogSink
{
    Action<string, Exception> GetErrorHandler();

    void SetErrorHandler(Action<string, Exception> p0);

    Action<string> GetMessageHandler();

    void SetMessageHandler(Action<string> p0);

    string GetLogPath();

    void SetLogPath(string p0);

    NameValuePair CreateEntry(string p0);

    /// <summary>
    /// Returns an existing entry or builds one with the given factory from the two strings.
    /// </summary>
    NameValuePair GetOrCreateEntry(string p0, string p1, Func<string, string, NameValuePair> p2);

    string Format(NameValuePair p0);
}
