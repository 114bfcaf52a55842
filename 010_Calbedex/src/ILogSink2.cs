/*
 * Gets and sets an error logger, an info logger and the log path, and looks up LabelPair loggers
 * by name; GetOrAddLogger also takes a factory that builds one from name and category.
 */
using System;

internal interface ILogSink2
{
    Action<string, Exception> GetErrorLogger();
    void SetErrorLogger(Action<string, Exception> logger);
    Action<string> GetInfoLogger();
    void SetInfoLogger(Action<string> logger);
    string GetLogPath();
    void SetLogPath(string path);
    LabelPair GetLogger(string name);
    LabelPair GetOrAddLogger(string name, string category, Func<string, string, LabelPair> factory);
    string GetLoggerName(LabelPair logger);
}
