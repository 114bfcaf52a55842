using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

/// <summary>
/// Caches exported file bytes keyed by store key, which takes the form "fileName|..." where only
/// the part before the first '|' names the source file. Temp folders and the base path are shared
/// statically across instances.
/// </summary>
internal sealed class BundleCache {
    internal Dictionary<string, byte[]> CachedEntries = new Dictionary<string, byte[]>(); //fileName & fileContents
    private static readonly object LockObj = new ();
    private static string? _tempFilesPath = null;

    /// <summary>
    /// Each call gets its own folder under the temp root, named from a fresh Guid, so concurrent
    /// exports never share a folder.
    /// </summary>
    public static TempFileResourceProvider CreateEntryFile() {
        EnsureDirectory();
        lock(LockObj) {
            var id = Guid.NewGuid();
            // The Base64 form of 16 Guid bytes is 24 characters. Some characters are stripped so
            // the result is usable as a folder name, which leaves it slightly shorter.
            string folderName = Convert.ToBase64String(id.ToByteArray())
                .Replace(StringTable.kjf(1874185963), string.Empty)
                .Replace(StringTable.kjf(1874185955), string.Empty)
                .Replace(StringTable.kjf(1874119644), string.Empty);
            return new TempFileResourceProvider(Path.Combine(_tempFilesPath, folderName));
        }
    }

    /// <summary>
    /// The root path is computed and created once per process. Later calls only take the lock and
    /// return.
    /// </summary>
    public static void EnsureDirectory() {
        lock(LockObj) {
            if(_tempFilesPath == null) {
                _tempFilesPath = Path.Combine(SessionFolders.GetBaseFolder(), StringTable.kjf(1874172890));
                Directory.CreateDirectory(_tempFilesPath);
            }
        }
    }

    /// <summary>
    /// Folders older than 24 hours (1440 minutes) by creation time are removed. Folders still
    /// locked by another process are left for a later run.
    /// </summary>
    private static void CleanTempFiles() {
        EnsureDirectory();
        lock(LockObj) {
            if(!Directory.Exists(_tempFilesPath)) return;
            var dirs = Directory.GetDirectories(_tempFilesPath);
            foreach(var dirPath in dirs) {
                DateTime created = Directory.GetCreationTime(dirPath);
                const int maxTempLifeTimeMinutes = 24 * 60;
                if((DateTime.Now - created).TotalMinutes > maxTempLifeTimeMinutes)
                    try {
                        Directory.Delete(dirPath, true);
                    } catch(Exception) {
                        //ignored
                    }
            }
        }
    }

    /// <summary>
    /// Runs the export for the glyphs and the named embedded files, then keeps the bytes only for
    /// outputs whose source file had data and that have a secondary store.
    /// </summary>
    public void FillCache(List<ShapeBase> tasks) {
        CleanTempFiles();

        ObjectStoreBase store = CreateEntryFile();

        List<Glyph> glyphs = new();
        Dictionary<string, EmbeddedFile> files = new(); //FileName | file
        foreach(ShapeBase shape in tasks) {
            if(shape is Glyph glyph) glyphs.Add(glyph);

            if(shape is not EmbeddedFile embeddedFile) continue;
            if(embeddedFile.FileName == null ||
               embeddedFile.FileName.Length == 0) continue;
            // A later shape with the same file name replaces the earlier one, so the last one
            // wins.
            files[embeddedFile.FileName] = embeddedFile;
        }

        store.ProcessItemsFlag(glyphs, files, DrawingIo.FileFormat.Dwfx, false);

        //save to local cache
        foreach(KeyValuePair<string, IStreamReader> pair in store.LoadedStores) {
            // The bytes are read before the filter below, so skipped entries are still read.
            var data = ReadStreamBytes((GlyphFace)pair.Value);
            var fileName = pair.Key.Split('|')[0];
            if(!files.TryGetValue(fileName, out var file) || file.Data == null || file.Data.Length == 0)
                continue;

            if(store.SecondaryStores.TryGetValue(pair.Key, out var reader) && reader != null) {
                CachedEntries[pair.Key] = data;
            }
        }

        try {
            //save in local cache
            if(CachedEntries.Count > 0) {
                // Collapses the cache to one entry per source file. Keys are sorted first, so the
                // lowest key in each group wins. The dictionary is re-keyed from "name|x" to just
                // "name". If this fails, the previous per-key cache is kept.
                var groupedByFileResults = CachedEntries.OrderBy(it => it.Key)
                    .GroupBy(it => it.Key.Split('|')[0])
                    .ToDictionary(group => group.Key, group => group.First().Value);
                CachedEntries = groupedByFileResults;
            }
        } catch {
            //ignored
        }
    }

    /// <summary>
    /// Returns an empty array instead of throwing when the stream cannot be opened or read, so
    /// callers cannot tell a failed read from an empty file.
    /// </summary>
    public byte[] ReadStreamBytes(GlyphFace fileStream) {
        try {
            using Stream stream = fileStream.OpenFontStream();
            using MemoryStream memstream = new MemoryStream();
            stream.CopyTo(memstream);
            return memstream.ToArray();
        } catch(Exception) {
            return Array.Empty<byte>();
        }
    }


    /// <summary>
    /// Adds to the existing cache rather than replacing it. The returned dictionary is the live
    /// cache instance.
    /// </summary>
    public Dictionary<string, byte[]> LoadEntries(List<EmbeddedFile> entities) {
        TempFileResourceProvider db = CreateEntryFile();
        db.RegisterFiles(entities);
        foreach(var pair in db.LoadedStores) CachedEntries[pair.Key] = ReadStreamBytes((GlyphFace)pair.Value);
        return CachedEntries;
    }

    /// <summary>
    /// Matches each entity to the first archive entry whose full path contains its Comment. It
    /// rewrites that entry, then adds one new entry per non-empty suffix beside it. Any failure is
    /// logged and leaves the archive as far as it got.
    /// </summary>
    public void WriteToArchive(string filePath, Dictionary<string, byte[]> streams, List<EmbeddedFile> entities) {
        //step 2: write files to zip
        try {
            using ZipArchive extractedZip = ZipFile.Open(filePath, ZipArchiveMode.Update);

            List<ZipArchiveEntry> allOfThem =
                extractedZip.Entries.Where(doc => doc.Name.EndsWith(StringTable.kjf(1874172958))).ToList();

            //overwrite
            foreach(EmbeddedFile entity in entities.Where(it => streams.ContainsKey(it.Comment))) {
                var entry = allOfThem.FirstOrDefault(doc => doc.FullName.Contains(entity.Comment));
                if(entry == null) continue;

                var suffixes = new List<string> {
                    string.Empty,
                    StringTable.kjf(1874172911),
                    StringTable.kjf(1874172897),
                    StringTable.kjf(1874172821)
                };
                // The empty suffix must come first so that the matched entry is overwritten before
                // the entry variable is reused for the created ones.
                foreach(var suffix in suffixes) {
                    var newFileName = Path.GetFileNameWithoutExtension(entity.Comment) + suffix +
                                      StringTable.kjf(1874172958);
                    string fileEntryPath = Path.Combine(Path.GetDirectoryName(entry.FullName), newFileName).Replace('\\', '/');
                    //overwrite the existing entry, add the others
                    if(suffix != string.Empty) entry = extractedZip.CreateEntry(fileEntryPath);
                    using StreamWriter writer = new StreamWriter(entry.Open());
                    // Truncates the old content so that shorter new data leaves no trailing bytes.
                    writer.BaseStream.SetLength(0);
                    // Every suffixed name must be a key in streams. A missing one throws, which
                    // ends the whole loop.
                    writer.BaseStream.Write(streams[newFileName], 0, streams[newFileName].Length);
                }
            }
        } catch(Exception exception) {
            FileLogger.Error(StringTable.kjf(1874172802), exception);
        }
    }

    /// <summary>
    /// Deletes at most one entry per matching key, namely the first entry whose path contains the
    /// key.
    /// </summary>
    public void RemoveFromArchive(string filePath, Dictionary<string, byte[]> streams) {
        try {
            using ZipArchive extractedZip = ZipFile.Open(filePath, ZipArchiveMode.Update);

            List<ZipArchiveEntry> allOfThem =
                extractedZip.Entries.Where(doc => doc.Name.EndsWith(StringTable.kjf(1874172958))).ToList();

            //remove old
            foreach(var docName in streams.Keys
                        .Where(key => key.EndsWith(StringTable.kjf(1874172947)) ||
                                      key.EndsWith(StringTable.kjf(1874172929)) ||
                                      key.EndsWith(StringTable.kjf(1874172977)))) {
                allOfThem.FirstOrDefault(doc => doc.FullName.Contains(docName))?.Delete();
            }
        } catch(Exception exception) {
            FileLogger.Error(StringTable.kjf(1874172836), exception);
        }
    }
}
