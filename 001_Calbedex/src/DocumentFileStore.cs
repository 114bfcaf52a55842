using System;
using System.IO;
using System.Linq;

internal sealed class DocumentFileStore : ILocalizationService
{
    /// <summary>
    /// The logging message function.
    /// </summary>
    private static Action<string> MessageCallback = null;

    /// <summary>
    /// The logging exception function.
    /// </summary>
    private static Action<string, Exception> ExceptionCallback = null;

    /// <summary>
    /// The current file name.
    /// </summary>
    private static string CurrentFileName = string.Empty;

    /// <summary>
    /// Gets the callback for logging exceptions.
    /// </summary>
    public Action<string, Exception> GetErrorHandler() => ExceptionCallback;

    /// <summary>
    /// Sets the callback for logging exceptions.
    /// </summary>
    public void SetErrorHandler(Action<string, Exception> callback) => ExceptionCallback = callback;

    /// <summary>
    /// Gets the callback for logging messages.
    /// </summary>
    public Action<string> GetMessageHandler() => MessageCallback;

    /// <summary>
    /// Sets the callback for logging messages.
    /// </summary>
    public void SetMessageHandler(Action<string> callback) => MessageCallback = callback;

    /// <summary>
    /// Gets the file name.
    /// </summary>
    public string GetDefaultLanguage() => CurrentFileName;

    /// <summary>
    /// Sets the file name.
    /// </summary>
    public void SetDefaultLanguage(string fileName) => CurrentFileName = fileName;

    /// <summary>
    /// Gets the content from the cache for the given id.
    /// </summary>
    /// <param name="id">The id for which to get the content for.</param>
    /// <returns>The content if it exists; otherwise null.</returns>
    public LabelPair LookupResource(string id)
    {
        // Reads the file written by GetOrAddResource, so the three-part layout there must match
        // the reads here.
        LogMessage("Getting Generic content for site right: " + id);
        LabelPair content = null;
        string filepath = FindFile(id);
        if (filepath != null)
        {
            try
            {
                using (FileStream fs = new FileStream(filepath, FileMode.Open))
                using (StreamReader sr = new StreamReader(fs))
                {
                    // Line 1: hash, line 2: label, line 3 - n: content.
                    sr.ReadLine();
                    // Skips the hash line; ReadToEnd keeps any line breaks inside the content but
                    // adds no trailing newline, since the content is written last without one.
                    content = new LabelPair { Label = sr.ReadLine(), Value = sr.ReadToEnd() };
                }
            }
            catch (Exception e)
            {
                // Any read failure is logged and null is returned, so callers cannot tell a
                // missing entry from an unreadable one.
                LogException("Error reading Generic Caching info.", e);
            }
        }

        LogMessage(StringResolver.Resolve(539508263));
        return content;
    }

    /// <summary>
    /// Fetches content for the given id and stores it in the cache.
    /// </summary>
    /// <param name="key">The key passed to the get content function.</param>
    /// <param name="id">The id for content.</param>
    /// <param name="getContent">The get content function, called with the key and the cached hash.</param>
    /// <returns>The fetched content; otherwise null.</returns>
    public LabelPair GetOrAddResource(string key, string id, Func<string, string, LabelPair> getContent)
    {
        LogMessage("Adding Generic content for site right: " + id);
        LabelPair currentContent = null;
        // The stored hash is read before fetching so getContent can compare it and return null
        // when nothing changed.
        string hash = ReadStoredHash(id);

        try
        {
            // Null from getContent means the cached copy is still current; the file is then left
            // as it is.
            currentContent = getContent.Invoke(key, hash);
            if (currentContent != null)
            {
                // The file is named after the returned label, not the id, so FindFile only finds
                // it later when the label equals the id.
                var newFilePath = AppDataPaths.JoinParts(new[] { GetGenericContentDirectory().FullName, currentContent.Label + ".generic" });
                string newHash = FormatResource(currentContent);

                // CreateNew throws if the file exists, so the old entry must be deleted first; a
                // failure between the two steps leaves no cached file.
                AppDataPaths.DeleteFile(newFilePath);
                using (FileStream fs = new FileStream(newFilePath, FileMode.CreateNew))
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    // Line 1: hash, line 2: label, line 3 - n: content.
                    sw.WriteLine(newHash);
                    sw.WriteLine(currentContent.Label);
                    sw.Write(currentContent.Value);
                }

                LogMessage("Cached new value for Generic content for site right: " + id + ". No cached value was returned.");
            }
            else
            {
                LogMessage("Cached value for Generic content for site right: " + id + " was reused.");
            }
        }
        catch (Exception e) when (e is XmlApiClient.ApiTimeoutException || e is XmlApiClient.UnexpectedResponseException)
        {
            // Timeouts and unexpected responses are logged separately; in both catch paths
            // currentContent stays null unless getContent had already returned.
            LogException("Error calling web method, no internet connection? Reusing cached value.", e);
        }
        catch (Exception e)
        {
            LogException("Error, reusing cached value.", e);
        }

        return currentContent;
    }

    /// <summary>
    /// Gets the hash of the content.
    /// </summary>
    /// <param name="content">The content for which to get a hash for.</param>
    /// <returns>A hashed value; otherwise null.</returns>
    public string FormatResource(LabelPair content)
    {
        // Null content has no hash, which the caller can treat like a missing cache entry.
        if (content == null)
        {
            return null;
        }

        using (MemoryStream ms = new MemoryStream())
        using (StreamWriter sw = new StreamWriter(ms))
        {
            sw.Write(content.Value);
            sw.Flush();
            // The writer is flushed and the stream rewound so the hash covers all written bytes
            // from the start.
            ms.Position = 0L;
            return ContentHasher.ComputeHash(ms);
        }
    }

    private static void LogMessage(string message)
    {
        MessageCallback?.Invoke(message);
    }

    private static void LogException(string message, Exception exception)
    {
        ExceptionCallback?.Invoke(message, exception);
    }

    /// <summary>
    /// Reads the hash stored in the cached file for the given id.
    /// </summary>
    /// <param name="id">The file id.</param>
    /// <returns>The stored hash; otherwise null.</returns>
    private static string ReadStoredHash(string id)
    {
        string filepath = FindFile(id);
        if (filepath == null)
        {
            return null;
        }

        string hash = null;
        try
        {
            using (FileStream fs = new FileStream(filepath, FileMode.Open))
            using (StreamReader sr = new StreamReader(fs))
            {
                hash = sr.ReadLine();
            }
        }
        catch (Exception e)
        {
            LogException(StringResolver.Resolve(539508060), e);
        }

        return hash;
    }

    /// <summary>
    /// Gets the generic content directory.
    /// </summary>
    /// <returns>The generic content folder where the files are saved.</returns>
    private static DirectoryInfo GetGenericContentDirectory()
    {
        // Entries are kept per CurrentFileName, so SetDefaultLanguage must be called before any
        // lookup; an empty name puts entries directly under the shared folder. The folder is
        // created if missing.
        return AppDataPaths.CreateFolder(AppDataPaths.JoinParts(new[] { AppDataPaths.GetAppDataFolder(), ".Calbedex", CurrentFileName }));
    }

    /// <summary>
    /// Finds the file given an id.
    /// </summary>
    /// <param name="id">The file id.</param>
    /// <returns>The file name; otherwise null.</returns>
    private static string FindFile(string id)
    {
        FileInfo genericFile;

        try
        {
            var genericContentDir = GetGenericContentDirectory();

            if (id == null)
            {
                // A null id falls back to the first file whose name starts with "empty_"; with
                // several such files the one chosen follows directory order.
                genericFile = genericContentDir.GetFiles().Where(file => file.Name.StartsWith("empty_")).FirstOrDefault();
            }
            else
            {
                // SingleOrDefault throws if two files share the same name without extension (for
                // example "a.generic" and "a.txt"); the catch below then reports no file.
                genericFile = genericContentDir.GetFiles().Where(file => Path.GetFileNameWithoutExtension(file.Name).Equals(id)).SingleOrDefault();
            }
        }
        catch (Exception e)
        {
            LogException("Error reading Generic Caching info.", e);
            genericFile = null;
        }

        return genericFile?.FullName;
    }
}
