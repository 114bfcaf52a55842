using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

internal sealed class DocumentPackager
{
    internal Dictionary<string, byte[]> fileCache = new Dictionary<string, byte[]>();

    /// <summary>
    /// This lock is static, so every instance shares it. It guards the lazy setup of the cache root
    /// and the folder sweep.
    /// </summary>
    private static readonly object cacheLock = new object();

    /// <summary>
    /// Set once, on the first call to EnsureCacheRoot, and reused for the life of the process.
    /// </summary>
    private static string cacheRoot = null;

    public DocumentPackager()
    {
    } // DocumentPackager

    public static FileResourceStore CreateCacheDirectory()
    {
        EnsureCacheRoot();

        lock (cacheLock)
        {
            Guid guid = Guid.NewGuid();
            // A Guid's 16 bytes give a 24-character Base64 string. Three looked-up substrings are
            // stripped from it before it is used as the folder name under the cache root.
            string folderName = Convert.ToBase64String(guid.ToByteArray()).Replace(ResourceStringLoader.LookupString(1372469455), string.Empty).Replace(ResourceStringLoader.LookupString(1372469431), string.Empty).Replace(ResourceStringLoader.LookupString(1372536304), string.Empty);

            return new FileResourceStore(Path.Combine(cacheRoot, folderName));
        } // lock
    } // CreateCacheDirectory

    public static void EnsureCacheRoot()
    {
        lock (cacheLock)
        {
            // The check runs inside the lock, so two threads can't both compute and create the
            // root.
            if (cacheRoot == null)
            {
                cacheRoot = Path.Combine(SessionFolders.GetBaseFolder(), ResourceStringLoader.LookupString(1372482944));

                Directory.CreateDirectory(cacheRoot);
            } // if
        } // lock
    } // EnsureCacheRoot

    private static void DeleteStaleCacheDirectories()
    {
        EnsureCacheRoot();

        lock (cacheLock)
        {
            if (!Directory.Exists(cacheRoot))
            {
                return;
            } // if

            foreach (string directory in Directory.GetDirectories(cacheRoot))
            {
                DateTime created = Directory.GetCreationTime(directory);

                // Folders whose creation time is more than 1440 minutes (24 hours) old are
                // removed. A folder that can't be deleted is skipped silently, so one locked
                // folder does not stop the sweep.
                if ((DateTime.Now - created).TotalMinutes > 1440)
                {
                    try
                    {
                        Directory.Delete(directory, true);
                    }
                    catch (System.Exception)
                    {
                    } // try
                } // if
            } // foreach
        } // lock
    } // DeleteStaleCacheDirectories

    public void CacheExportedItems(List<ElementBase> elements)
    {
        DeleteStaleCacheDirectories();

        FontFaceLoader loader = CreateCacheDirectory();
        List<PathLabel> labels = new List<PathLabel>();
        Dictionary<string, ShapeRecord> records = new Dictionary<string, ShapeRecord>();

        foreach (ElementBase element in elements)
        {
            PathLabel label = element as PathLabel;

            if (label != null)
            {
                labels.Add(label);
            } // if

            ShapeRecord record = element as ShapeRecord;

            // Records without a label are skipped. With duplicate labels, the last element wins.
            if (record != null && record.Label != null && record.Label != string.Empty)
            {
                records[record.Label] = record;
            } // if
        } // foreach

        loader.ProcessFiles(labels, records, DrawingConverter.filetypes.dwfx, false);

        foreach (KeyValuePair<string, IFontMetrics> face in loader.loadedFaces)
        {
            byte[] content = ReadStreamBytes((GlyphFontFace)face.Value);
            // Face keys may carry a '|' part. For "A|2", the base key is "A", the label of the
            // matching record.
            string baseKey = face.Key.Split('|')[0];

            // A face is cached only when its record has non-empty data and the loader also holds a
            // non-null fallback under the same full key.
            if (records.TryGetValue(baseKey, out ShapeRecord record) && record.Data != null && record.Data.Length > 0 && loader.fallbackFaces.TryGetValue(face.Key, out IFontMetrics fallback) && fallback != null)
            {
                fileCache[face.Key] = content;
            } // if
        } // foreach

        try
        {
            if (fileCache.Count > 0)
            {
                // Ordering by key before grouping makes First pick the lowest full key for each
                // base key. Afterwards the cache is keyed by base key only.
                fileCache = fileCache
                    .OrderBy(e => e.Key)
                    .GroupBy(e => e.Key.Split('|')[0], e => new KeyValuePairEntry<string, byte[]>(e.Key, e.Value))
                    .ToDictionary(e => e.Key, e => e.First().GetSecond());
            } // if
        }
        catch
        {
        } // try
    } // CacheExportedItems

    public byte[] ReadStreamBytes(GlyphFontFace f)
    {
        try
        {
            using (Stream source = f.GetFontStream())
            {
                using (MemoryStream buffer = new MemoryStream())
                {
                    source.CopyTo(buffer);
                    return buffer.ToArray();
                } // using
            } // using
        }
        catch (System.Exception)
        {
            // A face whose stream can't be read yields an empty array instead of an exception.
            return Array.Empty<byte>();
        } // try
    } // ReadStreamBytes

    public Dictionary<string, byte[]> ExportResources(List<ShapeRecord> resources)
    {
        FontFaceLoader loader = CreateCacheDirectory();

        loader.RegisterFontFiles(resources);

        foreach (KeyValuePair<string, IFontMetrics> face in loader.loadedFaces)
        {
            byte[] content = ReadStreamBytes((GlyphFontFace)face.Value);

            // Existing keys are overwritten. The returned dictionary is this instance's own field,
            // not a copy.
            fileCache[face.Key] = content;
        } // foreach

        return fileCache;
    } // ExportResources

    public void WriteEntriesToZip(string zipPath, Dictionary<string, byte[]> contents, List<ShapeRecord> resources)
    {
        try
        {
            using (ZipArchive archive = ZipFile.Open(zipPath, ZipArchiveMode.Update))
            {
                // The entry list is materialized before any CreateEntry call, so entries added in
                // the loop below are never searched.
                var entries = archive.Entries.Where(e => e.Name.EndsWith(ResourceStringLoader.LookupString(1372483036))).ToList();
                var matching = resources.Where(e => contents.ContainsKey(e.Description));

                foreach (ShapeRecord resource in matching)
                {
                    // Matching is a substring test on the full entry path, and the first hit wins.
                    var entry = entries.FirstOrDefault(e => e.FullName.Contains(resource.Description));

                    if (entry == null)
                    {
                        continue;
                    } // if

                    var suffixes = new List<string>
                    {
                        string.Empty,
                        ResourceStringLoader.LookupString(1372482925),
                        ResourceStringLoader.LookupString(1372482911),
                        ResourceStringLoader.LookupString(1372482891),
                    };

                    foreach (string suffix in suffixes)
                    {
                        string fileName = Path.GetFileNameWithoutExtension(resource.Description) + suffix + ResourceStringLoader.LookupString(1372483036);
                        string entryPath = Path.Combine(Path.GetDirectoryName(entry.FullName), fileName).Replace('\\', '/');

                        // The empty suffix rewrites the entry that was found. Every other suffix
                        // creates a new entry in the same archive folder as that entry.
                        if (suffix != string.Empty)
                        {
                            entry = archive.CreateEntry(entryPath);
                        } // if

                        using (StreamWriter writer = new StreamWriter(entry.Open()))
                        {
                            // Truncating first means a shorter replacement leaves no bytes from
                            // the old content behind.
                            writer.BaseStream.SetLength(0);
                            // The lookup throws if a variant file is missing from contents. The
                            // catch below then logs it, and the remaining resources are not
                            // written.
                            writer.BaseStream.Write(contents[fileName], 0, contents[fileName].Length);
                        } // using
                    } // foreach
                } // foreach
            } // using
        }
        catch (System.Exception ex)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372482872), ex);
        } // try
    } // WriteEntriesToZip

    public void DeleteMatchingZipEntries(string zipPath, Dictionary<string, byte[]> contents)
    {
        try
        {
            using (ZipArchive archive = ZipFile.Open(zipPath, ZipArchiveMode.Update))
            {
                var entries = archive.Entries.Where(e => e.Name.EndsWith(ResourceStringLoader.LookupString(1372483036))).ToList();
                // Only keys ending in one of three looked-up endings are candidates for deletion.
                var keys = contents.Keys.Where(k => k.EndsWith(ResourceStringLoader.LookupString(1372483017)) || k.EndsWith(ResourceStringLoader.LookupString(1372483007)) || k.EndsWith(ResourceStringLoader.LookupString(1372482991)));

                foreach (string key in keys)
                {
                    // As in WriteEntriesToZip, the first entry whose full path contains the key is
                    // the one deleted.
                    var entry = entries.FirstOrDefault(e => e.FullName.Contains(key));

                    if (entry != null)
                    {
                        entry.Delete();
                    } // if
                } // foreach
            } // using
        }
        catch (System.Exception ex)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372482842), ex);
        } // try
    } // DeleteMatchingZipEntries
} // DocumentPackager

