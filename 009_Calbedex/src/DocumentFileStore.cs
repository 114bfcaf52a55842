/*
 * Stores named entries as text files in a folder under the application data folder. Each file
 * holds a SHA-256 Base64 hash of the entry's value on its first line, the entry's name on its
 * second line, and the value in the rest of the file. CreateLogEntry reads the stored hash for a
 * name and passes it, with a source, to a factory supplied by the caller; it then rewrites the
 * file for any entry the factory returns. GetLogEntry reads a file back into a NameValuePair2. The
 * loggers and the folder path are static, so all instances share them, and errors are logged
 * rather than thrown.
 */
using System;
using System.IO;
using System.Linq;

internal sealed class DocumentFileStore : ILogService
{
    /// <summary>
    /// Null until set; LogInfo and LogError skip the call while their logger is null.
    /// </summary>
    private static Action<string, Exception> errorLogger = null;
    private static Action<string> infoLogger = null;
    private static string logPath = string.Empty;
    public Action<string, Exception> GetErrorLogger()
    {
        return errorLogger;
    }
    public void SetErrorLogger(Action<string, Exception> logger)
    {
        errorLogger = logger;
    }
    public Action<string> GetInfoLogger()
    {
        return infoLogger;
    }
    public void SetInfoLogger(Action<string> logger)
    {
        infoLogger = logger;
    }
    public string GetLogPath()
    {
        return logPath;
    }
    public void SetLogPath(string path)
    {
        logPath = path;
    }
    public NameValuePair2 GetLogEntry(string name)
    {
        LogInfo(StringTable.kjf(1874162781) + name);
        NameValuePair2 entry = null;
        string text = FindEntryFile(name);
        if (text != null)
        {
            try
            {
                using FileStream stream = new FileStream(text, FileMode.Open);
                using StreamReader streamReader = new StreamReader(stream);
                // Skips the hash line; the name line and everything after it become the entry.
                streamReader.ReadLine();
                entry = new NameValuePair2
                {
                    Name = streamReader.ReadLine(),
                    Value = streamReader.ReadToEnd()
                };
            }
            catch (Exception exc)
            {
                LogError(StringTable.kjf(1874162797), exc);
            }
        }

        LogInfo(StringTable.kjf(1874162689));
        return entry;
    }

    public NameValuePair2 CreateLogEntry(string source, string name, Func<string, string, NameValuePair2> factory)
    {
        LogInfo(StringTable.kjf(1874162637) + name);
        // Null when no file exists for this name or it cannot be read, and the factory then
        // receives null as its second argument.
        string text = ReadStoredHash(name);
        NameValuePair2 entry = null;
        try
        {
            entry = factory(source, text);
            if (entry != null)
            {
                // The file is named after the entry's own Name, which may differ from the name
                // used to look up the hash.
                string path = FileHelper.JoinPath(new string[] { GetStoreFolder().FullName, entry.Name + StringTable.kjf(1874129751) });
                string value = FormatLogEntry(entry);
                // Deleting first lets CreateNew succeed when the file already exists.
                FileHelper.DeleteFile(path);
                using FileStream stream = new FileStream(path, FileMode.CreateNew);
                using StreamWriter streamWriter = new StreamWriter(stream);
                streamWriter.WriteLine(value);
                streamWriter.WriteLine(entry.Name);
                // Write rather than WriteLine, so ReadToEnd in GetLogEntry returns the value
                // unchanged.
                streamWriter.Write(entry.Value);
                LogInfo(StringTable.kjf(1874162590) + name + StringTable.kjf(1874162620));
            }
            else
            {
                LogInfo(StringTable.kjf(1874162512) + name + StringTable.kjf(1874162528));
            }
        }
        catch (Exception ex) when (ex is XmlApiClientBase.NetworkFault || ex is XmlApiClientBase.ValidationException2)
        {
            LogError(StringTable.kjf(1874162448), ex);
        }
        catch (Exception exc)
        {
            LogError(StringTable.kjf(1874162466), exc);
        }

        return entry;
    }

    private static void LogInfo(string message)
    {
        infoLogger?.Invoke(message);
    }

    private static void LogError(string message, Exception exception)
    {
        errorLogger?.Invoke(message, exception);
    }

    private static string ReadStoredHash(string name)
    {
        string text = FindEntryFile(name);
        if (text == null)
        {
            return null;
        }

        string result = null;
        try
        {
            using FileStream stream = new FileStream(text, FileMode.Open);
            using StreamReader streamReader = new StreamReader(stream);
            result = streamReader.ReadLine();
        }
        catch (Exception exc)
        {
            LogError(StringTable.kjf(1874162422), exc);
        }

        return result;
    }

    public string FormatLogEntry(NameValuePair2 entry)
    {
        if (entry == null)
        {
            return null;
        }

        string result;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (StreamWriter streamWriter = new StreamWriter(memoryStream))
            {
                streamWriter.Write(entry.Value);
                // Flush pushes buffered text into the stream before it is rewound and hashed; only
                // the value is hashed, not the name.
                streamWriter.Flush();
                memoryStream.Position = 0L;
                result = HashUtility.Sha256Base64FromStream(memoryStream);
            }
        }

        return result;
    }

    private static string FindEntryFile(string name)
    {
        FileInfo fileInfo = null;
        try
        {
            DirectoryInfo directoryInfo = GetStoreFolder();
            if (name != null)
            {
                // The match is exact and case-sensitive; SingleOrDefault throws when two files
                // share a base name, such as with different extensions, and the catch then logs it
                // and returns null.
                fileInfo = directoryInfo.GetFiles().Where((FileInfo file) => Path.GetFileNameWithoutExtension(file.Name).Equals(name)).SingleOrDefault();
            }
            else
            {
                fileInfo = directoryInfo.GetFiles().Where((FileInfo file) => file.Name.StartsWith(StringTable.kjf(1874162855))).FirstOrDefault();
            }
        }
        catch (Exception exc)
        {
            LogError(StringTable.kjf(1874162797), exc);
        }

        return fileInfo?.FullName;
    }

    private static DirectoryInfo GetStoreFolder()
    {
        // The folder is rebuilt and ensured on every lookup, so it follows the current static
        // logPath.
        return FileHelper.EnsureFolder(FileHelper.JoinPath(new string[] { FileHelper.GetAppDataFolder(), StringTable.kjf(1874162309), logPath }));
    }
}
