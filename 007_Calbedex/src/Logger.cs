/*
 * Routes each log entry by level to two independent paths: local log files and a live buffer
 * forwarded to an API sink. File writes go through ThreadHelper.Send under a shared lock, and
 * until CadSession reports initialized they wait in a pre-init queue that CreateLogs replays once
 * the session log exists. Entries carrying an exception are also appended to a separate exception
 * log, whose header is written only when the first such entry arrives. Live entries stay buffered
 * until the config is loaded, then are sent if live logging is enabled or discarded if not. Every
 * file write also prunes the log folders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Logging;

/// <summary>
/// Logging helper class
/// </summary>
internal sealed class Logger
{
    /// <summary>
    /// Created once by the static constructor; all static Log* methods reach the instance through
    /// GetInstance.
    /// </summary>
    private static readonly Logger _Instance;
    /// <summary>
    /// Serializes log creation, the pre-init queue, file appends and the two file reads, so a read
    /// never overlaps an append.
    /// </summary>
    private static readonly object _Lock = new object();

    static Logger()
    {
        _Instance = new Logger();
    }

    /// <summary>
    /// Cleared on the first failure inside WriteDeferred so that failure is logged only once; later
    /// failures are dropped silently.
    /// </summary>
    private bool _ShowLogMessageBoxExceptionAlert = true;
    /// <summary>
    /// Per instance, so the header is written once by the singleton, separately by any Logger that
    /// LogRaw creates.
    /// </summary>
    private bool _ExceptionLogHeaderWritten;
    /// <summary>
    /// Null until SetLiveSink is called; every send goes through a null-conditional call, so
    /// nothing is sent before then.
    /// </summary>
    private IProjectApiService _ApiCommunication;

    /// <summary>
    /// The path with the full name of the session log file.
    /// </summary>
    private static string _FullPathSessionLogFile;

    /// <summary>
    /// The path with the full name of the exception log file (if an exception occurred).
    /// </summary>
    private static string _FullPathExceptionLogFile;

    /// <summary>
    /// Header written at the top of the log files.
    /// </summary>
    private static string _HeaderText;

    /// <summary>
    /// Log level filter for the in-memory buffer that feeds live logging.
    /// </summary>
    private static LogLevel _MemoryLoggingLogLevel = LogLevel.Info;

    /// <summary>
    /// Log level filter for the local log files.
    /// </summary>
    private static LogLevel _GlobalLogLevel = LogLevel.Debug;

    /// <summary>
    /// Log level for reporting.
    /// </summary>
    private static LogLevel _ApiLoggingLogLevel = LogLevel.Debug;

    /// <summary>
    /// Holds entries waiting for the live sink; trimmed to stay below 1000 entries.
    /// </summary>
    private static readonly Queue<LogEntry> _LoggingBuffer = new Queue<LogEntry>();
    /// <summary>
    /// Holds entries written before the session existed, in arrival order, capped at 100000.
    /// </summary>
    private static readonly Queue<LogEntry> _MessageQueueBeforeInit = new Queue<LogEntry>();
    /// <summary>
    /// Once true, SessionLogSuccesfullyCreated returns immediately and CreateLogs is not run again.
    /// </summary>
    private static bool _Initialized = false;

    /// <summary>
    /// Called only under _Lock from WriteDeferred. Returns false while CadSession is not
    /// initialized, which makes the caller queue the entry; otherwise it creates the logs on first
    /// use and returns true.
    /// </summary>
    private bool SessionLogSuccesfullyCreated()
    {
        if (_Initialized)
        {
            return true;
        }

        if (!CadSession.IsInitialized())
        {
            return false;
        }

        CreateLogs();
        return true;
    }

    /// <summary>
    /// Both paths are derived from the session id, so this must run after CadSession is
    /// initialized. The header is written first, then queued entries are appended after it in
    /// arrival order.
    /// </summary>
    private void CreateLogs()
    {
        _HeaderText = BuildHeaderInformation();
        // The session and exception logs use different subfolders but the same session id and the
        // same suffix.
        _FullPathSessionLogFile = Path.Combine(GetFolder(ResourceStringLoader.LookupString(1372521577)).FullName, ResourceStringLoader.LookupString(1372521558) + CadSession.GetSessionId() + ResourceStringLoader.LookupString(1372521538));
        _FullPathExceptionLogFile = Path.Combine(GetFolder(ResourceStringLoader.LookupString(1372521551)).FullName, ResourceStringLoader.LookupString(1372521530) + CadSession.GetSessionId() + ResourceStringLoader.LookupString(1372521538));
        // WriteAllText replaces any existing file of that name, so the session log always starts
        // with the header.
        File.WriteAllText(_FullPathSessionLogFile, _HeaderText);
        _Initialized = true;
        while (_MessageQueueBeforeInit.Count > 0)
        {
            WriteToFiles(_MessageQueueBeforeInit.Dequeue());
        }
    }

    /// <summary>
    /// Singleon
    /// </summary>
    /// <returns>Objekt Logger to use for logging</returns>
    public static Logger GetInstance()
    {
        return _Instance;
    }

    /// <summary>
    /// Get header information which tells you about the CAD program, its version, language and the plugin version.
    /// </summary>
    private static string BuildHeaderInformation()
    {
        var resultStringBuilder = new StringBuilder();
        resultStringBuilder.AppendLine(ResourceStringLoader.LookupString(1372521508) + CadSession.GetCadName());
        resultStringBuilder.AppendLine(ResourceStringLoader.LookupString(1372521500) + CadSession.GetMajorVersion());
        resultStringBuilder.AppendLine(ResourceStringLoader.LookupString(1372522489) + CadSession.GetLanguage());
        resultStringBuilder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372522453), CadSession.GetProgramType()));
        resultStringBuilder.AppendLine(ResourceStringLoader.LookupString(1372522443) + CadSession.GetPluginVersionString());
        var additionalInfo = CadSession.GetAdditionalLoggingHeaders();
        if (additionalInfo != null && additionalInfo.Count > 0)
        {
            resultStringBuilder.AppendLine(ResourceStringLoader.LookupString(1372522429));
            foreach (KeyValuePair<string, string> pair in additionalInfo)
            {
                resultStringBuilder.AppendLine(pair.Key + ResourceStringLoader.LookupString(1372522377) + pair.Value);
            }
        }
        resultStringBuilder.AppendLine(ResourceStringLoader.LookupString(1372522352));
        return resultStringBuilder.ToString();
    }

    /// <summary>
    /// A blank message falls back to the exception's message, and to an empty string when there is
    /// no exception either.
    /// </summary>
    private static LogEntry CreateEntry(string message, LogLevel level, Exception ex)
    {
        var logMessageLocal = new LogEntry();
        logMessageLocal.Message = !string.IsNullOrWhiteSpace(message) ? message : (ex != null ? ex.Message : string.Empty);
        logMessageLocal.Exception = ex;
        logMessageLocal.Timestamp = DateTime.UtcNow;
        logMessageLocal.Level = level;
        return logMessageLocal;
    }

    /// <summary>
    /// Logs a debug message naming the calling method if the given value is null.
    /// </summary>
    /// <returns>True if the value is null</returns>
    public static bool LogIfNull(object value, string name)
    {
        if (value != null)
        {
            return false;
        }

        // Frame 1 is the method that called LogIfNull; the name is null if that frame has no
        // method.
        var callerName = new StackFrame(1, true).GetMethod()?.Name;
        Log(ResourceStringLoader.LookupString(1372522309) + callerName + ResourceStringLoader.LookupString(1372522277) + name, LogLevel.Debug, null);
        return true;
    }

    /// <summary>
    /// The two thresholds are checked independently, so an entry may go to the files, to the live
    /// buffer, to both or to neither. The entry is returned either way, so a caller can still show
    /// it with ShowInfoMessage or ShowErrorMessage.
    /// </summary>
    private static LogEntry Log(string message, LogLevel level, Exception ex)
    {
        var logMessageLocal = CreateEntry(message, level, ex);
        if (level >= _GlobalLogLevel)
        {
            GetInstance().WriteDeferred(logMessageLocal);
        }

        if (level >= _MemoryLoggingLogLevel)
        {
            GetInstance().BufferForLiveLogging(logMessageLocal);
        }

        return logMessageLocal;
    }

    public static LogEntry LogTrace(string message, Exception ex)
    {
        return Log(message, LogLevel.Trace, ex);
    }

    public static LogEntry LogDebug(string message, Exception ex)
    {
        return Log(message, LogLevel.Debug, ex);
    }

    public static LogEntry LogInfo(string message, Exception ex)
    {
        return Log(message, LogLevel.Info, ex);
    }

    public static LogEntry LogWarning(string message, Exception ex)
    {
        return Log(message, LogLevel.Warn, ex);
    }

    public static LogEntry LogError(string message, Exception ex)
    {
        return Log(message, LogLevel.Error, ex);
    }

    public static LogEntry LogFatal(string message, Exception ex)
    {
        return Log(message, LogLevel.Fatal, ex);
    }

    /// <summary>
    /// Skips both level filters and the live buffer, and leaves Level at its default. It writes
    /// through a new Logger, so only the static paths, queues and lock are shared with the
    /// singleton.
    /// </summary>
    public static void LogRaw(MethodBase method, string message)
    {
        var logMessage = new LogEntry();
        logMessage.Message = message;
        logMessage.Exception = null;
        logMessage.Timestamp = DateTime.UtcNow;
        new Logger().WriteDeferred(logMessage);
    }

    /// <summary>
    /// The check for initialization and the write happen under the same lock, so two threads cannot
    /// both run CreateLogs.
    /// </summary>
    private void WriteDeferred(LogEntry entry)
    {
        ThreadHelper.Send(() =>
        {
            try
            {
                lock (_Lock)
                {
                    if (!SessionLogSuccesfullyCreated())
                    {
                        _MessageQueueBeforeInit.Enqueue(entry);
                        // When the 100001st entry is queued, the oldest is dropped, leaving
                        // 100000.
                        if (_MessageQueueBeforeInit.Count > 100000)
                        {
                            _MessageQueueBeforeInit.Dequeue();
                        }
                        return;
                    }

                    WriteToFiles(entry);
                }
            }
            catch (Exception exception)
            {
                // Log goes back through WriteDeferred, so the flag is cleared first; if that write
                // also fails, it does not log again.
                if (_ShowLogMessageBoxExceptionAlert)
                {
                    _ShowLogMessageBoxExceptionAlert = false;
                    Log(ResourceStringLoader.LookupString(1372521874), LogLevel.Error, exception);
                }
            }
        }, null);
    }

    /// <summary>
    /// Pruning runs before the append. Files are ranked by last write time, so the oldest logs go
    /// first.
    /// </summary>
    private void WriteToFiles(LogEntry entry)
    {
        var text = entry.ToText(false);
        DeleteOldFiles(GetFolder(ResourceStringLoader.LookupString(1372521577)));
        File.AppendAllText(_FullPathSessionLogFile, text);
        if (entry.Exception != null)
        {
            // The exception log is created lazily and overwritten with the header, so sessions
            // without exceptions leave no exception file.
            if (!_ExceptionLogHeaderWritten)
            {
                File.WriteAllText(_FullPathExceptionLogFile, _HeaderText);
                _ExceptionLogHeaderWritten = true;
            }

            DeleteOldFiles(GetFolder(ResourceStringLoader.LookupString(1372521551)));
            File.AppendAllText(_FullPathExceptionLogFile, text);
        }
    }

    public static Action<string, Exception> GetErrorHandler()
    {
        return (message, exception) => LogError(message, exception);
    }

    public void SetLiveSink(IProjectApiService api)
    {
        _ApiCommunication = api;
    }

    /// <summary>
    /// Runs on the logging thread for every entry that passes the live threshold. It buffers the
    /// entry and then drains the whole buffer if sending is allowed.
    /// </summary>
    private void BufferForLiveLogging(LogEntry entry)
    {
        lock (_LoggingBuffer)
        {
            _LoggingBuffer.Enqueue(entry);
            // Trim after enqueue: with 999 entries buffered, the next enqueue reaches 1000 and the
            // oldest is dropped, so 999 remain.
            if (_LoggingBuffer.Count >= 1000)
            {
                _LoggingBuffer.Dequeue();
            }
        }

        // Before the config is loaded, entries only accumulate here and are sent later.
        if (!ConfigCache.IsLoaded())
        {
            return;
        }

        // Once the config is loaded and live logging is off, everything buffered so far is
        // discarded.
        if (!IsLiveLoggingEnabled())
        {
            lock (_LoggingBuffer)
                _LoggingBuffer.Clear();
            return;
        }

        // Entries are dequeued one at a time under the lock and sent outside it, so other threads
        // can keep enqueueing during a slow send. A failed send loses only that entry.
        while (true)
        {
            LogEntry bufferedEntry;
            lock (_LoggingBuffer)
            {
                if (_LoggingBuffer.Count == 0)
                    break;
                bufferedEntry = _LoggingBuffer.Dequeue();
            }
            try
            {
                // ToText(true) adds program, build, plugin version and session id lines for the
                // remote reader.
                _ApiCommunication?.Log(StripPattern(bufferedEntry.ToText(true)));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Sends the given text followed by the whole current session log. A failure is logged as an
    /// error, which passes through the normal level filters.
    /// </summary>
    public static void SendLiveText(string text)
    {
        try
        {
            GetInstance()._ApiCommunication?.Log(StripPattern(text + ReadLogFile()));
        }
        catch (Exception exception)
        {
            LogError(ResourceStringLoader.LookupString(1372522240), exception);
        }
    }

    private static bool IsLiveLoggingEnabled()
    {
        return ConfigCache.GetBool(PluginConfigKey.EnableLiveLogging);
    }

    /// <summary>
    /// Removes every match of a pattern loaded from resources; null input returns null.
    /// </summary>
    public static string StripPattern(string text)
    {
        if (text == null)
        {
            return null;
        }

        return Regex.Replace(text, ResourceStringLoader.LookupString(1372522196), string.Empty);
    }

    public static void ShowInfoMessage(LogEntry entry)
    {
        MessageBoxService.QueryResult(entry.Message, string.Empty, MessageButtons.OK, MessageIcon.Asterisk);
    }

    public static void ShowErrorMessage(LogEntry entry, string title)
    {
        // A null title falls back to a default title from resources.
        MessageBoxService.QueryResult(entry.Message, title ?? ResourceStringLoader.LookupString(1372522190), MessageButtons.OK, MessageIcon.Error);
    }

    /// <summary>
    /// Returns empty before CreateLogs has set the path, since File.Exists returns false for null.
    /// </summary>
    public static string ReadLogFile()
    {
        lock (_Lock)
        {
            if (File.Exists(_FullPathSessionLogFile))
            {
                return File.ReadAllText(_FullPathSessionLogFile);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns empty until an entry with an exception has created the exception log.
    /// </summary>
    public string ReadSharedLogFile()
    {
        lock (_Lock)
        {
            if (File.Exists(_FullPathExceptionLogFile))
            {
                return File.ReadAllText(_FullPathExceptionLogFile);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Gets a folder for the log file.
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    private static DirectoryInfo GetFolder(string fileName)
    {
        // The layout is app data folder, then program type, then the given subfolder name; the
        // folder is created if needed.
        var pathToFiles = SystemHelper.GetAppDataFolder();
        var cadFolder = CadSession.GetProgramType();
        return SystemHelper.EnsureDirectory(Path.Combine(pathToFiles, cadFolder.ToString(), fileName));
    }

    /// <summary>
    /// Deletes the oldest files so that the folder keeps fewer than 50 files.
    /// </summary>
    private static void DeleteOldFiles(DirectoryInfo directory)
    {
        // Example: with 53 files, 53 - 50 + 1 = 4 of the oldest are deleted, leaving 49; with 50
        // files, 1 is deleted. Below 50, nothing is deleted.
        var files = directory.GetFiles();
        if (files.Length >= 50)
        {
            foreach (var file in files.OrderBy(f => f.LastWriteTimeUtc).Take(files.Length - 50 + 1))
            {
                File.Delete(file.FullName);
            }
        }
    }

    /// <summary>
    /// The change is logged at Info after the new level is stored, so that message is already
    /// filtered by the new level.
    /// </summary>
    public static LogLevel SetFileLevel(LogLevel logLevel)
    {
        _GlobalLogLevel = logLevel;
        LogInfo(string.Format(ResourceStringLoader.LookupString(1372522149), _GlobalLogLevel), null);
        return _GlobalLogLevel;
    }

    public static LogLevel GetFileLevel()
    {
        return _GlobalLogLevel;
    }

    /// <summary>
    /// Controls only what reaches the live buffer; the file threshold stays unchanged.
    /// </summary>
    public static LogLevel SetLiveLevel(LogLevel logLevel)
    {
        _MemoryLoggingLogLevel = logLevel;
        LogInfo(string.Format(ResourceStringLoader.LookupString(1372522106), _MemoryLoggingLogLevel), null);
        return _MemoryLoggingLogLevel;
    }

    /// <summary>
    /// Stores the report level and logs the change at Info, like the other setters.
    /// </summary>
    public static LogLevel SetReportLevel(LogLevel logLevel)
    {
        _ApiLoggingLogLevel = logLevel;
        LogInfo(string.Format(ResourceStringLoader.LookupString(1372522048), _ApiLoggingLogLevel), null);
        return _ApiLoggingLogLevel;
    }

    /// <summary>
    /// Mutable record shared by the file and live paths; LogRaw leaves Level unset.
    /// </summary>
    public sealed class LogEntry
    {
        public string Message;
        public Exception Exception;
        public DateTime Timestamp;
        public LogLevel Level;

        /// <summary>
        /// Files get the plain form because their header already holds program and version info.
        /// The live path passes true so each entry carries the session details.
        /// </summary>
        public string ToText(bool includeSessionInfo)
        {
            var result = new StringBuilder();
            result.AppendLine(string.Format(ResourceStringLoader.LookupString(1372521831), Timestamp, Level, Message));
            if (includeSessionInfo)
            {
                result.AppendLine(ResourceStringLoader.LookupString(1372521796));
                var cadProgram = CadSession.GetProgramType();
                if (!string.IsNullOrWhiteSpace(cadProgram.ToString()))
                {
                    result.AppendLine(ResourceStringLoader.LookupString(1372521762) + cadProgram.ToString() +
                        ResourceStringLoader.LookupString(1372535064) + CadSession.GetBuildVersion() +
                        ResourceStringLoader.LookupString(1372531557));
                }
                if (!string.IsNullOrWhiteSpace(CadSession.GetPluginVersionString()))
                {
                    result.AppendLine(ResourceStringLoader.LookupString(1372521745) + CadSession.GetPluginVersionString() + ResourceStringLoader.LookupString(1372531557));
                }
                if (!string.IsNullOrWhiteSpace(CadSession.GetSessionId()))
                {
                    result.AppendLine(ResourceStringLoader.LookupString(1372521737) + CadSession.GetSessionId() + ResourceStringLoader.LookupString(1372531557));
                }
            }

            if (Exception != null)
            {
                result.AppendLine(ResourceStringLoader.LookupString(1372521725));
                // For API validation errors, the error code and message are written before the
                // general exception description.
                var apiException = Exception as XmlApiClientBase.ValidationException2;
                if (apiException != null)
                {
                    result.AppendLine(ResourceStringLoader.LookupString(1372521650) + apiException.ErrorCode + ResourceStringLoader.LookupString(1372531557));
                    result.AppendLine(ResourceStringLoader.LookupString(1372521643) + apiException.ErrorMessage + ResourceStringLoader.LookupString(1372531557));
                }
                result.AppendLine(ResourceStringLoader.LookupString(1372521602));
                result.AppendLine(ResourceStringLoader.LookupString(1372521725));
                result.AppendLine(SystemHelper.DescribeException(Exception));
                // For type load failures, each loader exception is described after the outer
                // exception.
                var typeLoadException = Exception as ReflectionTypeLoadException;
                if (typeLoadException != null)
                {
                    result.AppendLine(ResourceStringLoader.LookupString(1372521585));
                    foreach (var loaderException in typeLoadException.LoaderExceptions)
                    {
                        result.AppendLine(SystemHelper.DescribeException(loaderException));
                    }
                }
            }

            return result.ToString();
        }
    }
}
