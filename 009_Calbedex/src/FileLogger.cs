/*
 * Records log entries to a per-session file under an app-data folder, copies every entry that
 * carries an exception into a second error file, and forwards entries to an optional live sink.
 * Every level-based call goes through LogMessage, which checks the entry against two thresholds.
 * An entry that passes the file threshold is written on a background thread under the shared Lock.
 * An entry that passes the live threshold is buffered and then flushed to the sink once
 * configuration allows it. File writes wait until the CAD session reports itself initialised;
 * until then entries queue in _pendingLines and are replayed once Initialise has written the file
 * header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Logging;

internal sealed class FileLogger
{
    /// <summary>
    /// Created by the static constructor; the static entry points reach instance members through
    /// GetInstance.
    /// </summary>
    private static readonly FileLogger Instance;
    /// <summary>
    /// Guards initialisation, file appends and the two Read methods, so a reader never sees half of
    /// an append made by this class.
    /// </summary>
    private static readonly object Lock = new object();
    /// <summary>
    /// Set once the error file has been created with the header; later error entries only append to
    /// it.
    /// </summary>
    private bool _firstErrorWritten;
    /// <summary>
    /// Starts true and is cleared at the first background write failure, so only one such failure
    /// is reported back through LogMessage.
    /// </summary>
    private bool _logFirstErrorFailed = true;
    private IProjectApiService? _documentLogger;
    private static string? _logPath;
    private static string? _logFirstErrorPath;
    private static string? _headerInfo;
    /// <summary>
    /// An entry passes a threshold when its level is greater than or equal to it. With these
    /// defaults, Debug entries reach only the file and Info or higher reach both outputs.
    /// </summary>
    private static LogLevel LiveLogLevel = LogLevel.Info;
    private static LogLevel FileLogLevel = LogLevel.Debug;
    private static LogLevel DiagnosticLogLevel = LogLevel.Debug;
    /// <summary>
    /// Buffer for the live sink, locked on itself; after an enqueue, reaching 1000 entries drops
    /// the oldest, so it holds at most 999.
    /// </summary>
    private static readonly Queue<LogEntry> _inProcessLog = new Queue<LogEntry>();
    /// <summary>
    /// Holds entries until the session is ready; above 100000 the oldest entry is dropped.
    /// </summary>
    private static readonly Queue<LogEntry> _pendingLines = new Queue<LogEntry>();
    private static bool _initialised;

    static FileLogger()
    {
        Instance = new FileLogger();
    }

    public FileLogger()
    {
    }

    /// <summary>
    /// Called only from LogViewer while Lock is held. It returns false, and so makes the caller
    /// queue the entry, while the session is not initialised.
    /// </summary>
    private bool AttemptInitialisation()
    {
        if (_initialised)
            return true;

        if (!CadSession.IsInitialized())
            return false;

        Initialise();

        return true;
    }

    private void Initialise()
    {
        _headerInfo = GetDetailedHeaderInfo();
        // Because the session ID is part of the file name, each session writes its own file;
        // WriteAllText below overwrites any existing file of that name with the header.
        _logPath = Path.Combine(ObtainLogDirectory("Logs").FullName, StringTable.kjf(1874129827) + CadSession.GetSessionId() + ".log");
        _logFirstErrorPath = Path.Combine(ObtainLogDirectory(StringTable.kjf(1874129740)).FullName, StringTable.kjf(1874129791) + CadSession.GetSessionId() + ".log");
        File.WriteAllText(_logPath, _headerInfo);
        // The flag is set before the queue is drained, and the drain runs inside the caller's
        // lock, so queued lines follow the header in arrival order with no new entry in between.
        _initialised = true;

        while (_pendingLines.Count > 0)
            WriteToLogFile(_pendingLines.Dequeue());
    }

    public static FileLogger GetInstance()
    {
        return Instance;
    }

    private static string GetDetailedHeaderInfo()
    {
        var logInfo = new StringBuilder();
        logInfo.AppendLine(StringTable.kjf(1874129777) + CadSession.GetCadName());
        logInfo.AppendLine(StringTable.kjf(1874129689) + CadSession.GetMajorVersion());
        logInfo.AppendLine(StringTable.kjf(1874129726) + CadSession.GetLanguage());
        logInfo.AppendLine(string.Format(StringTable.kjf(1874129698), CadSession.GetProgramType()));
        logInfo.AppendLine(StringTable.kjf(1874129616) + CadSession.GetPluginVersionString());
        // The extra header block is added only when the collection is non-null and non-empty.
        if (CadSession.GetAdditionalLoggingHeaders() != null && CadSession.GetAdditionalLoggingHeaders().Count > 0)
        {
            logInfo.AppendLine(StringTable.kjf(1874129658));
            foreach (var header in CadSession.GetAdditionalLoggingHeaders())
                logInfo.AppendLine(header.Key + StringTable.kjf(1874129550) + header.Value);
        }

        logInfo.AppendLine(StringTable.kjf(1874129541));
        return logInfo.ToString();
    }

    /// <summary>
    /// A blank message falls back to the exception's message: Error("", ex) where ex.Message is
    /// "timeout" records "timeout". With no exception either, the message is empty.
    /// </summary>
    private static LogEntry CreateLogLine(string message, LogLevel level, Exception? ex)
    {
        var text = ex != null ? ex.Message : string.Empty;
        var logLine = new LogEntry();
        logLine.Message = !string.IsNullOrWhiteSpace(message) ? message : text;
        logLine.Exception = ex;
        logLine.Timestamp = DateTime.UtcNow;
        logLine.Level = level;
        return logLine;
    }

    /// <summary>
    /// Returns false without logging for a non-null object. For null it logs at Debug with the name
    /// of the method that called this one (stack frame 1) and returns true, so callers can write if
    /// (LogNullArgument(x, "...")) return;.
    /// </summary>
    public static bool LogNullArgument(object? o, string? description)
    {
        if (o != null)
            return false;

        var name = new System.Diagnostics.StackFrame(1, true).GetMethod()?.Name;
        LogMessage("Object `" + name + "` was null, action `" + description, LogLevel.Debug, null);
        return true;
    }

    /// <summary>
    /// The two checks are independent, so an entry can go to the file, the live sink, both or
    /// neither. It is returned in every case.
    /// </summary>
    private static LogEntry LogMessage(string message, LogLevel level, Exception? ex)
    {
        var logLine = CreateLogLine(message, level, ex);

        if (level >= FileLogLevel)
            GetInstance().LogViewer(logLine);

        if (level >= LiveLogLevel)
            GetInstance().WriteToLiveLog(logLine);
        return logLine;
    }

    public static LogEntry Trace(string message, Exception? ex = null)
    {
        return LogMessage(message, LogLevel.Trace, ex);
    }

    public static LogEntry Debug(string message, Exception? ex = null)
    {
        return LogMessage(message, LogLevel.Debug, ex);
    }

    public static LogEntry Info(string message, Exception? ex = null)
    {
        return LogMessage(message, LogLevel.Info, ex);
    }

    public static LogEntry Warn(string message, Exception? ex = null)
    {
        return LogMessage(message, LogLevel.Warn, ex);
    }

    public static LogEntry Error(string message, Exception? ex = null)
    {
        return LogMessage(message, LogLevel.Error, ex);
    }

    public static LogEntry Fatal(string message, Exception? ex = null)
    {
        return LogMessage(message, LogLevel.Fatal, ex);
    }

    /// <summary>
    /// Skips the level checks and sends the entry straight to the file path through a new instance.
    /// </summary>
    public static void RecordEntry(MethodBase method, string parameters)
    {
        var logLine = new LogEntry();
        logLine.Message = parameters;
        logLine.Exception = null;
        logLine.Timestamp = DateTime.UtcNow;
        new FileLogger().LogViewer(logLine);
    }

    /// <summary>
    /// The write runs on a background thread started by ThreadHelper, so the caller returns before
    /// the file is touched.
    /// </summary>
    private void LogViewer(LogEntry logLine)
    {
        var log = new Action(() =>
        {
            try
            {
                lock (Lock)
                {
                    if (!AttemptInitialisation())
                    {
                        _pendingLines.Enqueue(logLine);
                        if (_pendingLines.Count > 100000)
                            _pendingLines.Dequeue();
                        return;
                    }

                    WriteToLogFile(logLine);
                }
            }
            catch (Exception ex)
            {
                if (_logFirstErrorFailed)
                {
                    _logFirstErrorFailed = false;
                    // This report goes through LogMessage again and may itself start another
                    // background write.
                    LogMessage(StringTable.kjf(1874130151), LogLevel.Error, ex);
                }
            }
        });

        ThreadHelper.StartBackgroundThread(log);
    }

    /// <summary>
    /// The log folder is trimmed before every append. Entries with an exception are also appended
    /// to the error file, whose folder is trimmed the same way.
    /// </summary>
    private void WriteToLogFile(LogEntry logLine)
    {
        var text = logLine.Format(false);
        AttemptRollLog(ObtainLogDirectory("Logs"));
        File.AppendAllText(_logPath, text);
        if (logLine.Exception != null)
        {
            if (!_firstErrorWritten)
            {
                File.WriteAllText(_logFirstErrorPath, _headerInfo);
                _firstErrorWritten = true;
            }

            AttemptRollLog(ObtainLogDirectory(StringTable.kjf(1874129740)));
            File.AppendAllText(_logFirstErrorPath, text);
        }
    }

    public static Action<string, Exception> GetErrorHandler()
    {
        return (log, ex) => Error(log, ex);
    }

    public void SetLiveSink(IProjectApiService documentLogger)
    {
        _documentLogger = documentLogger;
    }

    /// <summary>
    /// Every entry is buffered first, so entries logged before configuration loads are sent later,
    /// within the buffer cap.
    /// </summary>
    private void WriteToLiveLog(LogEntry logLine)
    {
        lock (_inProcessLog)
        {
            _inProcessLog.Enqueue(logLine);
            if (_inProcessLog.Count >= 1000)
                _inProcessLog.Dequeue();
        }

        if (!ConfigCache.IsLoaded())
            return;

        // When live logging is disabled, the buffer is emptied and nothing is sent.
        if (!IsDocumentLoggingEnabled())
        {
            lock (_inProcessLog)
                _inProcessLog.Clear();
            return;
        }

        // Each item is taken under the lock but sent outside it, so a slow sink does not block
        // other loggers. Sink exceptions are swallowed and the loop moves on; with no sink set,
        // items are dequeued and dropped.
        while (true)
        {
            LogEntry item;
            lock (_inProcessLog)
            {
                if (_inProcessLog.Count == 0)
                    break;
                item = _inProcessLog.Dequeue();
            }
            try
            {
                _documentLogger?.Log(StripFormatting(item.Format(true)));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Sends the given text followed by the whole session log, with no level or enable check. A
    /// failure is logged at Error.
    /// </summary>
    public static void SendLiveMessage(string log)
    {
        try
        {
            GetInstance()._documentLogger?.Log(StripFormatting(log + ReadSessionLog()));
        }
        catch (Exception ex)
        {
            Error("Failed to log to document", ex);
        }
    }

    private static bool IsDocumentLoggingEnabled()
    {
        return ConfigCache.GetBool(PluginConfigKey.EnableLiveLogging);
    }

    /// <summary>
    /// Removes every match of the table pattern; null input stays null.
    /// </summary>
    public static string? StripFormatting(string? input)
    {
        if (input == null)
            return null;

        return Regex.Replace(input, StringTable.kjf(1874129441), string.Empty);
    }

    public static void ShowInfoDialog(LogEntry logLine)
    {
        MessageBoxService.QueryResult(logLine.Message, string.Empty, MessageButtons.OK, MessageIcon.Asterisk);
    }

    public static void ShowErrorDialog(LogEntry logLine, string? title)
    {
        MessageBoxService.QueryResult(logLine.Message, title ?? StringTable.kjf(1874129355), MessageButtons.OK, MessageIcon.Error);
    }

    /// <summary>
    /// Before initialisation _logPath is null, and File.Exists returns false for null, so this
    /// returns an empty string.
    /// </summary>
    public static string ReadSessionLog()
    {
        var lockObject = Lock;
        var lockTaken = false;
        try
        {
            Monitor.Enter(lockObject, ref lockTaken);
            return File.Exists(_logPath) ? File.ReadAllText(_logPath) : string.Empty;
        }
        finally
        {
            if (lockTaken)
                Monitor.Exit(lockObject);
        }
    }

    public string ReadErrorLog()
    {
        var lockObject = Lock;
        var lockTaken = false;
        try
        {
            Monitor.Enter(lockObject, ref lockTaken);
            return File.Exists(_logFirstErrorPath) ? File.ReadAllText(_logFirstErrorPath) : string.Empty;
        }
        finally
        {
            if (lockTaken)
                Monitor.Exit(lockObject);
        }
    }

    /// <summary>
    /// Builds appData/programType/folderName and makes sure the directory exists.
    /// </summary>
    private static DirectoryInfo ObtainLogDirectory(string folderName)
    {
        var appDataPath = SystemHelper.GetAppDataFolder();
        var programType = CadSession.GetProgramType();
        return SystemHelper.EnsureDirectory(Path.Combine(appDataPath, programType.ToString(), folderName));
    }

    /// <summary>
    /// When the folder holds 50 or more files, the oldest by last write time are deleted down to
    /// 49. For example, 52 files gives Take(52 - 50 + 1) = 3 deletions.
    /// </summary>
    private static void AttemptRollLog(DirectoryInfo logFolder)
    {
        var files = logFolder.GetFiles();
        if (files.Length >= 50)
        {
            using var enumerator = (from f in files.OrderBy(f => f.LastWriteTimeUtc).Take(files.Length - 50 + 1)
                select f).GetEnumerator();
            while (enumerator.MoveNext())
                File.Delete(enumerator.Current.FullName);
        }
    }

    /// <summary>
    /// The new level is announced at Info, and that message is recorded only if Info passes the
    /// current thresholds.
    /// </summary>
    public static LogLevel SetFileLogLevel(LogLevel level)
    {
        FileLogLevel = level;
        Info(string.Format(StringTable.kjf(1874129394), FileLogLevel), null);
        return FileLogLevel;
    }

    public static LogLevel GetFileLogLevel()
    {
        return FileLogLevel;
    }

    public static LogLevel SetLiveLogLevel(LogLevel level)
    {
        LiveLogLevel = level;
        Info(string.Format(StringTable.kjf(1874129343), LiveLogLevel), null);
        return LiveLogLevel;
    }

    public static LogLevel SetDiagnosticLevel(LogLevel level)
    {
        DiagnosticLogLevel = level;
        Info(string.Format(StringTable.kjf(1874129237), DiagnosticLogLevel), null);
        return DiagnosticLogLevel;
    }

    /// <summary>
    ///     One line of log-string
    /// </summary>
    public sealed class LogEntry
    {
        public string? Message;
        public Exception? Exception;
        public DateTime Timestamp;
        public LogLevel Level;

        /// <summary>
        /// Output starts with timestamp, level and message. withContext adds session details, and
        /// is true for the live sink and false for files. An exception adds a description block.
        /// </summary>
        public string Format(bool withContext)
        {
            var logLine = new StringBuilder();
            logLine.AppendLine($"{Timestamp} | {Level} | {Message}");
            if (withContext)
            {
                logLine.AppendLine("Additional Information:");
                var map = CadSession.GetProgramType();
                if (!string.IsNullOrWhiteSpace(map.ToString()))
                    logLine.AppendLine("   Perspective: " + map + StringTable.kjf(1874120500) + CadSession.GetBuildVersion() + StringTable.kjf(1874124105));
                if (!string.IsNullOrWhiteSpace(CadSession.GetPluginVersionString()))
                    logLine.AppendLine(StringTable.kjf(1874130022) + CadSession.GetPluginVersionString() + StringTable.kjf(1874124105));
                if (!string.IsNullOrWhiteSpace(CadSession.GetSessionId()))
                    logLine.AppendLine(StringTable.kjf(1874129934) + CadSession.GetSessionId() + StringTable.kjf(1874124105));
            }

            if (Exception != null)
            {
                logLine.AppendLine("Exception Information:");
                // Validation exceptions also get their error code and message listed before the
                // general description.
                var validationEx = Exception as XmlApiClientBase.ValidationException2;
                if (validationEx != null)
                {
                    logLine.AppendLine("   ErrorCode: " + validationEx.ErrorCode + StringTable.kjf(1874124105));
                    logLine.AppendLine(StringTable.kjf(1874129904) + validationEx.ErrorMessage + StringTable.kjf(1874124105));
                }

                logLine.AppendLine(StringTable.kjf(1874129815));
                logLine.AppendLine("Exception Information:");
                logLine.AppendLine(SystemHelper.DescribeException(Exception));
                // For a type-load failure, each loader exception is described on its own after the
                // main exception.
                var ex = Exception as ReflectionTypeLoadException;
                if (ex != null)
                {
                    logLine.AppendLine("LoaderExceptions:");
                    foreach (var e in ex.LoaderExceptions)
                        logLine.AppendLine(SystemHelper.DescribeException(e));
                }
            }

            return logLine.ToString();
        }
    }
}
