using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface ILogService
{
    Action<string, Exception> GetErrorLogger();
    void SetErrorLogger(Action<string, Exception> logger);
    Action<string> GetInfoLogger();
    void SetInfoLogger(Action<string> logger);
    string GetLogPath();
    void SetLogPath(string path);
    NameValuePair2 GetLogEntry(string name);
    /// <summary>
    /// The factory builds the entry from a name and a value.
    /// </summary>
    NameValuePair2 CreateLogEntry(string name, string value, Func<string, string, NameValuePair2> factory);
    string FormatLogEntry(NameValuePair2 entry);
}
