/*
 * Logging settings with swappable error and info callbacks and a log path, plus config parsing,
 * merging of two config texts through a caller-supplied merge function, and serializing back to
 * text.
 */
using System;

internal interface ILogSink
{
    Action<string, Exception> GetErrorHandler();
    void SetErrorHandler(Action<string, Exception> handler);
    Action<string> GetInfoHandler();
    void SetInfoHandler(Action<string> handler);
    string GetLogPath();
    void SetLogPath(string path);
    NameValuePair ParseConfig(string text);
    NameValuePair MergeConfig(string first, string second, Func<string, string, NameValuePair> merge);
    string SerializeConfig(NameValuePair config);
}
