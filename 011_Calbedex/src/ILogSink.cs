/*
 * Logging hooks with a settable error handler, message handler and log path, plus creating
 * name-value entries, getting or creating one from two strings through a merge function, and
 * formatting an entry as a string.
 */
using System;

internal interface ILogSink
{
    Action<string, Exception> GetErrorHandler();

    void SetErrorHandler(Action<string, Exception> handler);

    Action<string> GetMessageHandler();

    void SetMessageHandler(Action<string> handler);

    string GetLogPath();

    void SetLogPath(string path);

    NameValuePair CreateEntry(string text);

    NameValuePair GetOrCreateEntry(string first, string second, Func<string, string, NameValuePair> merge);

    string Format(NameValuePair entry);
}
