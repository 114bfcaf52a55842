/*
 * Routes diagnostic messages to two sinks: a session log file (plus an error log file for entries
 * that carry an exception) and a live target reached through an IProjectRepository. Every public
 * Log* call builds a LogEntry and passes it through DalLogEntry. DalLogEntry compares the entry's
 * level with two static thresholds and forwards it to QueueRevitLogFileOperation, SendToLiveLog,
 * or both. File entries are buffered in a static queue until AppConfig reports it is initialized;
 * the log paths are created on the first successful TryInitialize, and the buffer is then flushed.
 * Live entries wait in a second queue until ConfigReader is loaded, and that config decides
 * whether they are sent or discarded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

internal sealed class DiagnosticLogger
{
    /// <summary>
    /// Shared instance behind GetInstance, used by every static logging path; the public
    /// constructor still lets LogMessage create separate instances that hold their own per-instance
    /// flags.
    /// </summary>
    static readonly DiagnosticLogger Instance = new DiagnosticLogger();

    /// <summary>
    /// Guards file initialization, file writes and reads of the log files, so the pending-file
    /// queue and the paths are not touched concurrently by queued work.
    /// </summary>
    private static readonly object _objLock = new object();

    /// <summary>
    /// Per instance: the error log is overwritten with the session header only the first time this
    /// instance writes an exception entry.
    /// </summary>
    private bool _hasErrorLogBeenCreated;
    /// <summary>
    /// Set by SetLiveTarget; while it is null, live entries are still dequeued but go nowhere.
    /// </summary>
    private IProjectRepository _liveTarget;

    /// <summary>
    /// Null until Initialize runs, so ReadLogFile returns an empty string before then because
    /// File.Exists(null) is false.
    /// </summary>
    private static string _revitSessionLogPath;
    private static string _revitErrorLogPath;
    /// <summary>
    /// Header text written at the top of the session log and copied into the error log when that
    /// log is first created.
    /// </summary>
    private static string _revitSessionLog;
    /// <summary>
    /// Minimum level sent to the live target; entries below Info are not sent by default.
    /// </summary>
    private static 
        Calbedex.Plugins.Core.Logging.LogLevel _logLevelForDatastores = Calbedex.Plugins.Core.Logging.LogLevel.Info;
    /// <summary>
    /// Minimum level written to the log files; Trace entries are skipped by default.
    /// </summary>
    private static 
        Calbedex.Plugins.Core.Logging.LogLevel _logLevelForCommunication = Calbedex.Plugins.Core.Logging.LogLevel.Debug;
    private static Calbedex.Plugins.Core.Logging.LogLevel _logLevelForReserve
        = Calbedex.Plugins.Core.Logging.LogLevel.Debug;
    /// <summary>
    /// Holds entries until ConfigReader is loaded; capped by SendToLiveLog.
    /// </summary>
    private static readonly Queue<LogEntry> LogsToSendToLiveLog = new Queue<LogEntry>();
    /// <summary>
    /// Holds file entries produced before AppConfig is ready; capped at 100000 by
    /// QueueRevitLogFileOperation.
    /// </summary>
    private static readonly Queue<LogEntry> LogsToSendToRevitLogOnInitializeSuccess = new Queue<LogEntry>();

    private static bool _hasSuccessfullyInitialized = false;

    /// <summary>
    /// Lets only the first write failure on this instance be reported, so a failing write does not
    /// keep queuing error entries for itself.
    /// </summary>
    private bool _shouldReportWriteError = true;

    public DiagnosticLogger()
    {
    }
    
    /// <summary>
    /// Returns false without side effects while AppConfig is not initialized; the caller then
    /// buffers the entry instead of writing it.
    /// </summary>
    private bool TryInitialize()
    {
        if (_hasSuccessfullyInitialized)
        {
            return true;
        }

        if (!AppConfig.IsInitialized())
        {
            return false;
        }

        // Runs at most once across all instances because _hasSuccessfullyInitialized is static.
        Initialize();
        return true;
    }
    
    private void Initialize()
    {
        // Both file names are built from a prefix, the model GUID and a suffix, so each model gets
        // its own session and error files inside its folder.
        _revitSessionLog = GetInitialInfoForLogFile();
        _revitSessionLogPath = Path.Combine(GetLogDir(StringTable.Get(-1170360994)).FullName,
            StringTable.Get(-1170361005) + AppConfig.GetModelGuid() + StringTable.Get(-1170360921));
        _revitErrorLogPath = Path.Combine(GetLogDir(StringTable.Get(-1170360900)).FullName,
            StringTable.Get(-1170360945) + AppConfig.GetModelGuid() + StringTable.Get(-1170360921));
        
        // Overwrites any existing session file with the same name, so each initialization starts
        // from a fresh header.
        File.WriteAllText(_revitSessionLogPath, _revitSessionLog);
        _hasSuccessfullyInitialized = true;

        // Flushes entries buffered before initialization in arrival order; this runs inside the
        // caller's _objLock.
        while (LogsToSendToRevitLogOnInitializeSuccess.Count > 0)
        {
            WriteToLogFile(LogsToSendToRevitLogOnInitializeSuccess.Dequeue());
        }
    }

    public static DiagnosticLogger GetInstance()
    {
        return Instance;
    }

    /// <summary>
    /// Builds the header from AppConfig values, one line each, and adds a section of key/value
    /// lines only when extra info has at least one entry.
    /// </summary>
    private static string GetInitialInfoForLogFile()
    {
        var info = new StringBuilder();
        info.AppendLine(StringTable.Get(-1170360959) + AppConfig.GetPluginVersion());
        info.AppendLine(StringTable.Get(-1170360855) + AppConfig.GetRevitVersion());
        info.AppendLine(StringTable.Get(-1170360882) + AppConfig.GetDeviceName());
        info.AppendLine(string.Format(StringTable.Get(-1170360878), AppConfig.GetSourceApp()));
        info.AppendLine(StringTable.Get(-1170361312) + AppConfig.GetUploadBaseUrl());

        if (AppConfig.GetExtraInfo() != null && AppConfig.GetExtraInfo().Count > 0)
        {
            info.AppendLine(StringTable.Get(-1170361334));
            foreach (KeyValuePair<string, string> pair in AppConfig.GetExtraInfo())
            {
                info.AppendLine(pair.Key + StringTable.Get(-1170361218) + pair.Value);
            }
        }

        info.AppendLine(StringTable.Get(-1170361227));
        return info.ToString();
    }

    private static bool ShouldLogToLiveLog()
    {
        return ConfigReader.GetBoolean(Calbedex.Plugins.Core.Config.PluginConfigKey.EnableLiveLogging);
    }

    /// <summary>
    /// Removes every match of the pattern from StringTable; a null input returns null instead of
    /// throwing.
    /// </summary>
    public static string RemoveMarkup(string logEntry)
    {
        return logEntry == null ? null : Regex.Replace(logEntry, StringTable.Get(-1170361135), String.Empty);
    }

    private static LogEntry GetLogEntry(string msg, Calbedex.Plugins.Core.Logging.LogLevel logLevel, Exception exception)
    {
        // If msg is null or whitespace, the exception's message is used, and an empty string is
        // used when there is also no exception.
        string message = exception != null ? exception.Message : string.Empty;

        var logEntry = new LogEntry
        {
            Message = !string.IsNullOrWhiteSpace(msg) ? msg : message,
            Exception = exception,
            Timestamp = DateTime.UtcNow,
            LogLevel = logLevel
        };
        return logEntry;
    }

    /// <summary>
    /// Returns true and logs a Debug entry naming the calling method when checkedObject is null;
    /// returns false otherwise and logs nothing.
    /// </summary>
    public static bool LogIfNull(object checkedObject, string functionCalled)
    {
        if (checkedObject != null)
        {
            return false;
        }
        
        // Frame 1 is the method that called LogIfNull, so the entry names the caller instead of
        // this helper.
        string methodInfo = new System.Diagnostics.StackFrame(1, true).GetMethod()?.Name;
        DalLogEntry(
            "Class method call was attempted before initialization. \n"
            + methodInfo + "         called " + functionCalled, 
            Calbedex.Plugins.Core.Logging.LogLevel.Debug, null);
        return true;
    }
    
    /// <summary>
    /// Central routing: the two checks are independent, so with the defaults an Info entry goes to
    /// both sinks, a Debug entry only to the file and a Trace entry to neither.
    /// </summary>
    private static LogEntry DalLogEntry(string msg, Calbedex.Plugins.Core.Logging.LogLevel logLevel, 
        Exception exception)
    {
        var logEntry = GetLogEntry(msg, logLevel, exception);
        
        if (logLevel >= _logLevelForCommunication)
        {
            GetInstance().QueueRevitLogFileOperation(logEntry);
        }

        if (logLevel >= _logLevelForDatastores)
        {
            GetInstance().SendToLiveLog(logEntry);
        }
        return logEntry;
    }

    public static LogEntry LogTrace(string msg, Exception exception)
    {
        LogEntry logEntry = DalLogEntry(msg, Calbedex.Plugins.Core.Logging.LogLevel.Trace, exception);
        return logEntry;
    }

    public static LogEntry LogDebug(string msg, Exception exception)
    {
        LogEntry logEntry = DalLogEntry(msg, Calbedex.Plugins.Core.Logging.LogLevel.Debug, exception);
        return logEntry;
    }

    public static LogEntry LogInfo(string msg, Exception exception)
    {
        LogEntry logEntry = DalLogEntry(msg, Calbedex.Plugins.Core.Logging.LogLevel.Info, exception);
        return logEntry;
    }

    public static LogEntry LogWarning(string msg, Exception exception)
    {
        LogEntry logEntry = DalLogEntry(msg, Calbedex.Plugins.Core.Logging.LogLevel.Warning, exception);
        return logEntry;
    }

    public static LogEntry LogError(string msg, Exception exception)
    {
        LogEntry logEntry = DalLogEntry(msg, Calbedex.Plugins.Core.Logging.LogLevel.Error, exception);
        return logEntry;
    }

    public static LogEntry LogFatal(string msg, Exception exception)
    {
        LogEntry logEntry = DalLogEntry(msg, Calbedex.Plugins.Core.Logging.LogLevel.Fatal, exception);
        return logEntry;
    }

    /// <summary>
    /// Bypasses the level thresholds and writes to the file path only; LogLevel is left at its
    /// default value.
    /// </summary>
    public static void LogMessage(MethodBase methodBase, string methodParameters)
    {
        LogEntry logEntry = new LogEntry
        {
            Message = methodParameters,
            Exception = null,
            Timestamp = System.DateTime.UtcNow,
        };

        // Uses a new instance, so the write-error flag and error-log flag used for this entry
        // belong to that instance rather than the shared one.
        new DiagnosticLogger().QueueRevitLogFileOperation(logEntry);
    }

    /// <summary>
    /// Hands the write to Dispatcher2.BeginInvoke; initialization, buffering and the write all
    /// happen inside that delegate under _objLock.
    /// </summary>
    private void QueueRevitLogFileOperation(LogEntry logEntry)
    {
        Dispatcher2.BeginInvoke(() =>
        {
            try
            {
                lock (_objLock)
                {
                    if (!TryInitialize())
                    {
                        LogsToSendToRevitLogOnInitializeSuccess.Enqueue(logEntry);
                        // Drops the oldest buffered entry once the count passes 100000, so at most
                        // 100000 entries wait for initialization.
                        if (LogsToSendToRevitLogOnInitializeSuccess.Count > 100000)
                        {
                            LogsToSendToRevitLogOnInitializeSuccess.Dequeue(); // Removes oldest
                        }
                        return;
                    }

                    WriteToLogFile(logEntry);
                }
            }
            catch (Exception exception)
            {
                // The error report goes back through DalLogEntry and can land here again; clearing
                // the flag first keeps that from repeating on this instance.
                if (_shouldReportWriteError)
                {
                    _shouldReportWriteError = false;
                    DalLogEntry("Error while trying to Initialize().",
                        Calbedex.Plugins.Core.Logging.LogLevel.Error, exception);
                }
            }
        });
    }

    /// <summary>
    /// Writes the entry without metadata to the session log; entries carrying an exception are
    /// written to the error log as well.
    /// </summary>
    private void WriteToLogFile(LogEntry logEntry)
    {
        string text = logEntry.Format(false);
        // Prunes the folder before each append so the file count stays bounded.
        CleanUpLogDir(GetLogDir(StringTable.Get(-1170360994)));
        File.AppendAllText(_revitSessionLogPath, text);

        if (logEntry.Exception != null)
        {
            // The first exception entry on this instance starts the error log with the session
            // header and replaces any earlier file at that path.
            if (!_hasErrorLogBeenCreated)
            {
                File.WriteAllText(_revitErrorLogPath, _revitSessionLog);
                _hasErrorLogBeenCreated = true;
            }

            CleanUpLogDir(GetLogDir(StringTable.Get(-1170360900)));
            File.AppendAllText(_revitErrorLogPath, text);
        }
    }

    public static Action<string, Exception> GetErrorHandler()
    {
        return (message, ex) => LogError(message, ex);
    }

    public void SetLiveTarget(IProjectRepository liveTarget)
    {
        _liveTarget = liveTarget;
    }

    /// <summary>
    /// Enqueues the entry first, then drains the whole queue only when config is loaded and live
    /// logging is enabled; otherwise it keeps the queue or clears it.
    /// </summary>
    private void SendToLiveLog(LogEntry logEntry)
    {
        lock (LogsToSendToLiveLog)
        {
            LogsToSendToLiveLog.Enqueue(logEntry);
        
            // Enqueue then dequeue at 1000 keeps at most 999 entries: with 999 queued, a new entry
            // makes 1000, and the oldest is removed.
            if (LogsToSendToLiveLog.Count >= 1000)
            {
                LogsToSendToLiveLog.Dequeue(); 
            }
        }

        // Before config is loaded, the enabled setting cannot be read, so entries stay queued for
        // a later call to send.
        if (!ConfigReader.IsLoaded())
        {
            return;
        }

        // When live logging is disabled, everything buffered so far is dropped.
        if (!ShouldLogToLiveLog())
        {
            lock (LogsToSendToLiveLog)
                LogsToSendToLiveLog.Clear();
            return;
        }

        // The lock is taken separately for each dequeue so the send call runs outside the lock and
        // other threads can keep enqueuing.
        while (true)
        {
            LogEntry l;
            lock (LogsToSendToLiveLog)
            {
                if (LogsToSendToLiveLog.Count == 0)
                    break;
                l = LogsToSendToLiveLog.Dequeue();
            }

            try
            {
                // Sends the entry with metadata and markup removed; a failure for one entry is
                // ignored and the loop moves on to the next.
                _liveTarget?.Delete(RemoveMarkup(l.Format(true))); 
            }
            catch (Exception)
            {
                // no need to continue with logging if this fails
            }
        }
    }

    /// <summary>
    /// Sends the given text followed by the entire current session log in a single call.
    /// </summary>
    public static void SendLiveMessage(string entry)
    {
        try
        {
            GetInstance()._liveTarget?.Delete(RemoveMarkup(entry + ReadLogFile()));
        }
        catch (Exception exception)
        {
            // At Error level, this report passes the live threshold by default and is queued for
            // the live target again.
            LogError("Error logging to live stream log.", exception);
        } 
    }

    public static void NotifyUser(LogEntry logEntry)
    {
        Dialogs.ShowMessage(logEntry.Message, string.Empty, DialogButtons.OK, MessageIcon.Asterisk);
    }

    public static void NotifyError(LogEntry logEntry, string title)
    {
        Dialogs.ShowMessage(logEntry.Message, title ?? StringTable.Get(-1170360517), DialogButtons.OK, MessageIcon.Error);
    }

    /// <summary>
    /// Reads under _objLock so the text is not read during a write made by the queued file work.
    /// </summary>
    public static string ReadLogFile()
    {
        lock (_objLock)
        {
            if (File.Exists(_revitSessionLogPath))
            {
                return File.ReadAllText(_revitSessionLogPath);
            }
            return string.Empty;
        }
    }

    public string ReadBackupFile()
    {
        lock (_objLock)
        {
            if (File.Exists(_revitErrorLogPath))
            {
                return File.ReadAllText(_revitErrorLogPath);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Folder layout is data directory, then source app name, then folderName; the folder is
    /// ensured before it is returned.
    /// </summary>
    private static DirectoryInfo GetLogDir(string folderName)
    {
        string dataDirectory = Utils.GetDataDirectory();
        ModelSourceApp sourceApp = AppConfig.GetSourceApp();
        return Utils.EnsureDirectory(Path.Combine(dataDirectory, sourceApp.ToString(), folderName));
    }

    /// <summary>
    /// With 50 or more files, deletes the oldest (count − 49) by last write time: 50 files → 1
    /// deleted → 49 remain; 53 files → 4 deleted.
    /// </summary>
    private static void CleanUpLogDir(DirectoryInfo logDir)
    {
        FileInfo[] files = logDir.GetFiles();
        if (files.Length >= 50)
        {
            foreach (FileInfo file in files.OrderBy(f => f.LastWriteTimeUtc).Take(files.Length - 50 + 1))
            {
                File.Delete(file.FullName);
            }
        }
    }

    /// <summary>
    /// Changes the file threshold and then logs the change at Info, so the new threshold decides
    /// whether that message reaches the file.
    /// </summary>
    public static Calbedex.Plugins.Core.Logging.LogLevel SetFileLogLevel(
        Calbedex.Plugins.Core.Logging.LogLevel logLevel)
    {
        _logLevelForCommunication = logLevel;
        LogInfo(string.Format("Setting log level for communication to '{0}'", _logLevelForCommunication), null);
        
        return _logLevelForCommunication;
    }

    public static Calbedex.Plugins.Core.Logging.LogLevel GetFileLogLevel()
    {
        return _logLevelForCommunication;
    }

    /// <summary>
    /// Changes the live threshold; the confirmation entry is checked against the new value.
    /// </summary>
    public static Calbedex.Plugins.Core.Logging.LogLevel SetLiveLogLevel(
        Calbedex.Plugins.Core.Logging.LogLevel logLevel)
    {
        _logLevelForDatastores = logLevel;
        LogInfo(string.Format("Setting log level for datastores to '{0}'", _logLevelForDatastores), null);

        return _logLevelForDatastores;
    }

    public static Calbedex.Plugins.Core.Logging.LogLevel SetReserveLogLevel(
        Calbedex.Plugins.Core.Logging.LogLevel logLevel)
    {
        _logLevelForReserve = logLevel;
        LogInfo(string.Format(StringTable.Get(-1170360411), _logLevelForReserve), null);
        
        return _logLevelForReserve;
    }

    public sealed class LogEntry
    {
        public string Message;
        public Exception Exception;
        public DateTime Timestamp;
        public Calbedex.Plugins.Core.Logging.LogLevel LogLevel;

        /// <summary>
        /// Builds a text block whose first line is timestamp, level and message; metadata is added
        /// only when requested (the live path), and exception details are added whenever an
        /// exception is present.
        /// </summary>
        public string Format(bool shouldAddMetaData)
        {
            var logEntryString = new StringBuilder();
            // DateTime's default formatting is used, so the timestamp text follows the current
            // culture.
            logEntryString.AppendLine(string.Format("{0}        {1}        {2}", Timestamp, LogLevel, Message));

            if (shouldAddMetaData)
            {
                logEntryString.AppendLine("=> exceptionMetaData");
                
                var appInfo = AppConfig.GetSourceApp();
                // The source-app line is skipped when its text form is blank; upload URL and model
                // GUID are checked the same way below.
                if (!string.IsNullOrWhiteSpace(appInfo.ToString()))
                {
                    logEntryString.AppendLine(string.Concat(
                        "\t\t\tAppInformation: ",
                        AppConfig.GetSourceApp().ToString(),
                        StringTable.Get(-1170372156),
                        AppConfig.GetRevitAppInfo(),
                        StringTable.Get(-1170367559)));
                }

                if (!string.IsNullOrWhiteSpace(AppConfig.GetUploadBaseUrl()))
                {
                    logEntryString.AppendLine(StringTable.Get(-1170361706) + AppConfig.GetUploadBaseUrl() + StringTable.Get(-1170367559));
                }

                if (!string.IsNullOrWhiteSpace(AppConfig.GetModelGuid()))
                {
                    logEntryString.AppendLine(StringTable.Get(-1170361602) + AppConfig.GetModelGuid() + StringTable.Get(-1170367559));
                }
            }

            if (Exception != null)
            {
                logEntryString.AppendLine("=> Exception");

                // AccessDeniedError carries its own error text and stack trace, which are written
                // before the general exception dump.
                if (Exception is StorageErrors.AccessDeniedError accessDeniedError)
                {
                    logEntryString.AppendLine("\t\t\tApplicationExceptionText: " + accessDeniedError.ErrorText + StringTable.Get(-1170367559));
                    logEntryString.AppendLine("\t\t\tApplicationExceptionStackTrace: " + accessDeniedError.ErrorStackTrace + StringTable.Get(-1170367559));
                }

                logEntryString.AppendLine(StringTable.Get(-1170360985));
                logEntryString.AppendLine("=> Exception");
                logEntryString.AppendLine(Utils.GetExceptionWithReferenceInfo(Exception));

                // Loader exceptions are listed separately because the main exception text does not
                // include each one.
                var exceptionAsReflectionTypeLoadException = Exception as ReflectionTypeLoadException;
                if (exceptionAsReflectionTypeLoadException != null)
                {
                    logEntryString.AppendLine("=> ReflectionTypeLoadException.Loaders");
                    foreach (var loaderException in exceptionAsReflectionTypeLoadException.LoaderExceptions)
                    {
                        logEntryString.AppendLine(Utils.GetExceptionWithReferenceInfo(loaderException));
                    }
                }
            }

            return logEntryString.ToString();
        }
    }
}
