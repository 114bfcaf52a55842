/*
 * Keeps a shared cache folder under the temp root and builds in-memory byte caches of font
 * streams, then rewrites or deletes matching entries inside zip archives. The static folder path
 * is set once under cacheFolderLock, and NewCacheFile and CleanCacheDirectory call
 * EnsureCacheDirectory first so the path exists before use. CacheDocuments and LoadEntryBytes fill
 * the instance field cacheBytes, which is never cleared here and so builds up across calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;

internal sealed class CacheManager
{
    /// <summary>
    /// Stream bytes per font key: LoadEntryBytes keeps full keys, while CacheDocuments re-keys the
    /// field by the part before '|'.
    /// </summary>
    internal Dictionary<string, byte[]> cacheBytes = new Dictionary<string, byte[]>();

    #region Cache Folder

    static object cacheFolderLock = new object();
    private static string cacheFolder = null;

    static public TempFontProvider NewCacheFile()
    {
        CacheManager.EnsureCacheDirectory();
        TempFontProvider tempFile;
        lock (cacheFolderLock)
        {
            // A 16-byte GUID encodes to a 24-character Base64 string, and three resolved
            // substrings are removed from it to form the file name.
            string tempFileName = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).Replace(StringResolver.Resolve(539581453), string.Empty).Replace(StringResolver.Resolve(539581445), string.Empty).Replace(StringResolver.Resolve(539594735), string.Empty);
            tempFile = new TempFontProvider(Path.Combine(cacheFolder, tempFileName));
        }

        return tempFile;
    }

    static public void EnsureCacheDirectory()
    {
        object lockObj = cacheFolderLock;
        bool acquiredLock = false;
        try
        {
            Monitor.Enter(lockObj, ref acquiredLock);

            if (cacheFolder == null)
            {
                // Directory.CreateDirectory does nothing if the folder already exists, so a folder
                // left from an earlier run is reused.
                cacheFolder = Path.Combine(TempFiles.GetTempRoot(), StringResolver.Resolve(539548678));
                Directory.CreateDirectory(cacheFolder);
            }
        }
        finally
        {
            if (acquiredLock)
            {
                Monitor.Exit(lockObj);
            }
        }
    }

    static private void CleanCacheDirectory()
    {
        CacheManager.EnsureCacheDirectory();
        lock (cacheFolderLock)
        {
            if (!Directory.Exists(cacheFolder))
            {
                return;
            }
            // Only subdirectories are aged out; loose files directly in the cache folder stay.
            string[] dirsInCache = Directory.GetDirectories(cacheFolder);
            foreach (string dir in dirsInCache)
            {
                DateTime dirTime = Directory.GetCreationTime(dir);

                // 1440 minutes is 24 hours: a folder created 25 hours ago gives 1500 and is
                // deleted, while one created 23 hours ago gives 1380 and stays.
                if ((DateTime.Now - dirTime).TotalMinutes > 1440)
                {
                    try
                    {
                        Directory.Delete(dir, true);
                    }
                    catch (Exception) { } // do nothing if the directory is difficult to delete
                }
            }
        }
    }

    #endregion

    public void CacheDocuments(List<LayoutElement> elements)
    {
        CacheManager.CleanCacheDirectory();
        EmbeddedFile embeddedFile;
        CacheStore tempFile = NewCacheFile();
        List<TextLabel> labels = new List<TextLabel>();
        Dictionary<string, EmbeddedFile> fileLookup = new Dictionary<string, EmbeddedFile>();

        foreach (LayoutElement item in elements)
        {
            TextLabel label = item as TextLabel;
            if (label != null)
            {
                labels.Add(label);
            }

            embeddedFile = item as EmbeddedFile;
            // Elements with a null or empty Name are skipped, and for duplicate names the later
            // element wins.
            if (embeddedFile != null && embeddedFile.Name != null && embeddedFile.Name != string.Empty)
            {
                fileLookup[embeddedFile.Name] = embeddedFile;
            }
        }

        tempFile.ProcessEntries(labels, fileLookup, DrawingLoader.filetypes.dwfx, false);

        foreach (KeyValuePair<string, IGeometryReader> kvp in tempFile.Fonts)
        {
            byte[] fileStreamByteArray = ReadStreamBytes((FontFace)kvp.Value);
            // The part before the first '|', or the whole key if there is none, is matched against
            // the embedded file names.
            string fileName = kvp.Key.Split('|')[0];
            IGeometryReader reader;
            // Bytes are kept only when the embedded file has non-empty Data and NameCache holds a
            // non-null reader under the same full key.
            if (fileLookup.TryGetValue(fileName, out embeddedFile) && embeddedFile.Data != null && embeddedFile.Data.Length != 0 && tempFile.NameCache.TryGetValue(kvp.Key, out reader) && reader != null)
            {
                cacheBytes[kvp.Key] = fileStreamByteArray;
            }
        }

        try
        {
            if (cacheBytes.Count > 0)
            {
                // Orders by key, groups by the part before '|' and keeps the first pair per group,
                // re-keyed by the name alone: keys a.ttf|1 and a.ttf|0 become one entry a.ttf
                // built from the a.ttf|0 pair. If this throws, cacheBytes keeps its old contents
                // because the assignment never runs.
                cacheBytes = cacheBytes.OrderBy(kvp => kvp.Key).GroupBy(kvp => kvp.Key.Split('|')[0], kvp => new Pair4<string, byte[]>(kvp.Key, kvp.Value)).ToDictionary(vp => vp.Key, to => to.First().GetSecond());
            }
        }
        catch
        {
        }
    }

    public byte[] ReadStreamBytes(FontFace file)
    {
        if (file == null)
        {
            return null;
        }

        // Returns null for a null file or for any exception from opening or copying the stream;
        // otherwise it returns a full copy of the stream.
        try
        {
            using (Stream stream = file.GetFontStream())
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    return memoryStream.ToArray();
                }
            }
        }
        catch (Exception) { }

        return null;
    }

    public Dictionary<string, byte[]> LoadEntryBytes(List<EmbeddedFile> files)
    {
        // Unlike CacheDocuments, this prunes no old folders and does no grouping: every font key
        // is stored with its full '|' suffix, even when reading gave null.
        TempFontProvider tempFile = NewCacheFile();
        tempFile.AddFontVariants(files);

        foreach (KeyValuePair<string, IGeometryReader> kvp in tempFile.Fonts)
        {
            cacheBytes[kvp.Key] = ReadStreamBytes((FontFace)kvp.Value);
        }

        // Returns the field itself, so later changes to cacheBytes show through the returned
        // dictionary.
        return cacheBytes;
    }

    public void UpdateZipEntries(string filePath, Dictionary<string, byte[]> entriesData, List<EmbeddedFile> files)
    {
        try
        {
            using (ZipArchive zip = ZipFile.Open(filePath, ZipArchiveMode.Update))
            {
                List<ZipArchiveEntry> jsonEntries = zip.Entries.Where(dgn => dgn.Name.EndsWith(StringResolver.Resolve(539548874))).ToList();

                foreach (EmbeddedFile file in files.Where(f => entriesData.ContainsKey(f.Tag)))
                {
                    // A file's entry is the first candidate whose FullName contains its Tag; files
                    // without one are skipped.
                    ZipArchiveEntry entry = jsonEntries.FirstOrDefault(dgn => dgn.FullName.Contains(file.Tag));
                    if (entry == null)
                    {
                        continue;
                    }

                    List<string> suffixes = new List<string>
                    {
                        string.Empty,
                        StringResolver.Resolve(539548763),
                        StringResolver.Resolve(539548749),
                        StringResolver.Resolve(539548737)
                    };

                    // The empty suffix rewrites the found entry in place, and each other suffix
                    // creates a new entry in the same zip folder. Every name built here must be a
                    // key in entriesData, or the lookup throws and the outer catch logs it and
                    // stops the remaining files.
                    foreach (string ext in suffixes)
                    {
                        string filenameWithExtension = Path.GetFileNameWithoutExtension(file.Tag) + ext + StringResolver.Resolve(539548874);
                        string entryPath = Path.Combine(Path.GetDirectoryName(entry.FullName), filenameWithExtension).Replace('\\', '/');
                        if (ext != string.Empty)
                        {
                            entry = zip.CreateEntry(entryPath);
                        }

                        using (StreamWriter writer = new StreamWriter(entry.Open()))
                        {
                            // Truncating first makes a shorter payload fully replace the old
                            // content instead of leaving trailing bytes.
                            writer.BaseStream.SetLength(0L);
                            writer.BaseStream.Write(entriesData[filenameWithExtension], 0, entriesData[filenameWithExtension].Length);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringResolver.Resolve(539546542), ex);
        }
    }

    public void RemoveZipEntries(string filePath, Dictionary<string, byte[]> entriesData)
    {
        try
        {
            using (ZipArchive zip = ZipFile.Open(filePath, ZipArchiveMode.Update))
            {
                List<ZipArchiveEntry> jsonEntries = zip.Entries.Where(vp => vp.Name.EndsWith(StringResolver.Resolve(539548874))).ToList();

                // Only keys ending in one of three resolved endings are handled, and per key only
                // the first entry whose FullName contains it is deleted.
                foreach (string key in entriesData.Keys.Where(dgn => dgn.EndsWith(StringResolver.Resolve(539548735)) || dgn.EndsWith(StringResolver.Resolve(539548717)) || dgn.EndsWith(StringResolver.Resolve(539548701))))
                {
                    ZipArchiveEntry oldEntry = jsonEntries.FirstOrDefault(entry => entry.FullName.Contains(key));
                    if (oldEntry != null)
                    {
                        oldEntry.Delete();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringResolver.Resolve(539546512), ex);
        }
    }
}
