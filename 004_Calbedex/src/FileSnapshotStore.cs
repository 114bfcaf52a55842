/*
 * Caches configuration entries as text files, one per key, in a folder under the application data
 * directory whose last segment is the value set through SetLastMessage. ResolveNode passes the
 * first line of a key's existing file and the source to a caller-supplied resolver, then rewrites
 * the file from the result; FindNode reads such a file back. Loggers and folder segment are
 * static, so all instances share them, and failures are logged rather than thrown.
 */
using System;
using System.IO;
using System.Linq;

internal sealed class FileSnapshotStore : IOutputSink
{
    /// <summary>
    /// Static, so setting a handler on any instance affects all of them; while null, errors go
    /// unlogged.
    /// </summary>
    private static Action<string, Exception> _logError = null;
    private static Action<string> _logInfo = null;
    private static string addinPath = string.Empty;

    public Action<string, Exception> GetErrorHandler()
    {
        return _logError;
    }

    public void SetErrorHandler(Action<string, Exception> value)
    {
        _logError = value;
    }

    public Action<string> GetInfoLogger()
    {
        return _logInfo;
    }

    public void SetInfoLogger(Action<string> value)
    {
        _logInfo = value;
    }

    public string GetLastMessage()
    {
        return addinPath;
    }

    public void SetLastMessage(string value)
    {
        addinPath = value;
    }

    /// <summary>
    /// Skips the file's first line, which holds text derived from the value, takes the second as
    /// Key and the rest as Value; returns null when no file matches or reading fails.
    /// </summary>
    public ConfigEntry FindNode(string windowKey)
    {
        LogInfo(StringTable.qlt(-1170459987) + windowKey);

        ConfigEntry existingEntry = null;
        string tempFilePath = GetTempChangeMangerSettingsFilePath(windowKey);

        if (tempFilePath != null)
        {
            try
            {
                using (FileStream fileStream = new FileStream(tempFilePath, FileMode.Open))
                using (StreamReader streamReader = new StreamReader(fileStream))
                {
                    streamReader.ReadLine();
                    existingEntry = new ConfigEntry
                    {
                        Key = streamReader.ReadLine(),
                        Value = streamReader.ReadToEnd()
                    };
                }
            }
            catch (Exception ex)
            {
                LogError(StringTable.qlt(-1170460003), ex);
            }
        }

        LogInfo(StringTable.qlt(-1170459919));

        return existingEntry;
    }

    /// <summary>
    /// The resolver gets the current file's first line (null if none); the entry is returned even
    /// when writing its file fails, since it is assigned before the write.
    /// </summary>
    public ConfigEntry ResolveNode(string source, string key, Func<string, string, ConfigEntry> resolver)
    {
        LogInfo(StringTable.qlt(-1170459331) + key);

        string link = GetSettingsLink(key);
        ConfigEntry entry = null;

        try
        {
            entry = resolver(source, link);

            if (entry != null)
            {
                // Named after entry.Key rather than the requested key, so a resolver returning
                // another key writes a separate file.
                string settingsFilePath = StorageHelper.JoinPath(new string[] { GetChangeManagerSettinsTempDir().FullName, entry.Key + StringTable.qlt(-1170360921) });
                string text = ReadText(entry);

                // FileMode.CreateNew throws if the file exists, so the old one is removed first.
                StorageHelper.DeleteFileIfExists(settingsFilePath);

                using (FileStream fileStream = new FileStream(settingsFilePath, FileMode.CreateNew))
                using (StreamWriter fileOutput = new StreamWriter(fileStream))
                {
                    // FindNode and GetSettingsLink rely on this order: derived text, then key,
                    // then value.
                    fileOutput.WriteLine(text);
                    fileOutput.WriteLine(entry.Key);
                    fileOutput.WriteLine(entry.Value);
                }

                LogInfo(StringTable.qlt(-1170459282) + key + StringTable.qlt(-1170459316));
            }
            else
            {
                LogInfo(StringTable.qlt(-1170459232) + key + StringTable.qlt(-1170459248));
            }
        }
        catch (Exception ex) when (ex is StorageErrors.InvalidDataError || ex is StorageErrors.AccessDeniedError)
        {
            // Storage-specific failures get their own message; anything else falls to the general
            // handler.
            LogError(StringTable.qlt(-1170459168), ex);
        }
        catch (Exception ex)
        {
            LogError(StringTable.qlt(-1170459182), ex);
        }

        return entry;
    }

    private static void LogInfo(string message)
    {
        if (_logInfo != null)
        {
            _logInfo(message);
        }
    }

    private static void LogError(string message, Exception ex)
    {
        if (_logError != null)
        {
            _logError(message, ex);
        }
    }

    /// <summary>
    /// The first line read here becomes the link passed to the resolver; null when no file exists
    /// or it cannot be read.
    /// </summary>
    private static string GetSettingsLink(string key)
    {
        string tempFilePath = GetTempChangeMangerSettingsFilePath(key);
        if (tempFilePath == null)
        {
            return null;
        }

        string link = null;

        try
        {
            using (FileStream fileStream = new FileStream(tempFilePath, FileMode.Open))
            using (StreamReader streamReader = new StreamReader(fileStream))
            {
                link = streamReader.ReadLine();
            }
        }
        catch (Exception ex)
        {
            LogError(StringTable.qlt(-1170459642), ex);
        }

        return link;
    }

    public string ReadText(ConfigEntry entry)
    {
        if (entry == null)
        {
            return null;
        }

        using (MemoryStream memoryStream = new MemoryStream())
        using (StreamWriter streamWriter = new StreamWriter(memoryStream))
        {
            streamWriter.Write(entry.Value);
            // Without the flush the memory stream stays empty; rewinding lets qwh read from the
            // start.
            streamWriter.Flush();
            memoryStream.Position = 0L;
            return StreamTextReader.qwh(memoryStream);
        }
    }

    /// <summary>
    /// A null key takes the first file whose name starts with a fixed prefix; otherwise the name
    /// without extension must equal the key, and several matches make SingleOrDefault throw, which
    /// is logged and yields null.
    /// </summary>
    private static string GetTempChangeMangerSettingsFilePath(string key)
    {
        FileInfo settingsFile = null;

        try
        {
            DirectoryInfo settingsDir = GetChangeManagerSettinsTempDir();

            if (key == null)
            {
                settingsFile = settingsDir.GetFiles()
                    .Where(fileInfo => fileInfo.Name.StartsWith(StringTable.qlt(-1170460073)))
                    .FirstOrDefault();
            }
            else
            {
                settingsFile = settingsDir.GetFiles()
                    .Where(fileInfo => Path.GetFileNameWithoutExtension(fileInfo.Name).Equals(key))
                    .SingleOrDefault();
            }
        }
        catch (Exception ex)
        {
            LogError(StringTable.qlt(-1170460003), ex);
        }

        if (settingsFile == null)
        {
            return null;
        }

        return settingsFile.FullName;
    }

    private static DirectoryInfo GetChangeManagerSettinsTempDir()
    {
        return StorageHelper.CreateDirectory(StorageHelper.JoinPath(new string[] { StorageHelper.GetAppDataFolder(), StringTable.qlt(-1170459531), addinPath }));
    }
}
