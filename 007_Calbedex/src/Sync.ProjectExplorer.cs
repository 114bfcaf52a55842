/*
 * Keeps downloaded project files under local application data, in a folder per current project id.
 * Per-file metadata, including a content hash, goes through a JSON-backed store. The constructor
 * creates the download root and project folder so that later listing calls can enumerate them.
 * ListStoredItems reads metadata for each stored .ifc file and builds file references, and
 * CreateVersionInfo builds an export job plus a local file reference at a path derived from the
 * document id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public sealed class LocalStore : IDataGateway
{
    private readonly ISettingsSource _Settings;
    private readonly IDataStore _CacheHandler;
    private readonly IResourceResolver _Resolver;
    private readonly IDocumentView _View;
    /// <summary>
    /// Matched with List.Contains on Path.GetExtension, which is case-sensitive, so ".IFC" files
    /// are not listed.
    /// </summary>
    private readonly List<string> _FileTypeFilter = new List<string> {".ifc"};

    public LocalStore(ISettingsSource settings, IDocumentView view)
    {
        _View = view;
        _Settings = settings;
        _CacheHandler = new JsonSettingsStore();
        _Resolver = new FileBlobStore();
        // Both folders must exist before ListStoredItems runs, because Directory.GetFiles fails on
        // a missing folder.
        if (!Directory.Exists(GetDownloadPath()))
            Directory.CreateDirectory(GetDownloadPath());
        string localProjectPath = GetLocalProjectPath();
        if (!Directory.Exists(localProjectPath))
            Directory.CreateDirectory(localProjectPath);
    }

    private string GetDownloadPath()
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Calbedex Sync", "ProjectExplorer", "ProjectFiles");
    }

    public static LocalStore Create(ISettingsSource settings, IDocumentView view)
    {
        return new LocalStore(settings, view);
    }

    /// <summary>
    /// Returns the cached hash when the metadata already holds a non-empty one. Otherwise it hashes
    /// the file and saves the hash back, so later calls skip hashing. A missing metadata entry
    /// starts from a fresh ExportSettings.
    /// </summary>
    public Tracked<string> GetHash(string file)
    {
        var cacheArtifact = _CacheHandler.Load(file) ?? new ExportSettings();
        if (!string.IsNullOrEmpty(cacheArtifact.Hash))
            return (Tracked<string>)cacheArtifact.Hash;
        string hashFromFile = FileHasher.HashFile(file);
        cacheArtifact.Hash = hashFromFile;
        _CacheHandler.Save(file, cacheArtifact);
        return (Tracked<string>)hashFromFile;
    }

    private string GetLocalProjectPath()
    {
        // With no view or no project the id is empty, and Path.Combine then ends at the shared
        // "Project" folder itself.
        var str = _View?.User().Project()?.FileId.ToString();
        if (str == null)
            str = string.Empty;
        return Path.Combine(GetDownloadPath(), "Project", str);
    }

    public Tracked<List<LocalFileReference>> ListStoredItems()
    {
        var source = Directory.GetFiles(GetLocalProjectPath()).Where(_ => _FileTypeFilter.Contains(Path.GetExtension(_))).ToList();
        var projectId = _Settings.GetProjectUniqueId();
        var list = new List<LocalFileReference>();
        foreach (var file in source)
        {
            var dcf = _CacheHandler.Load(file);
            // Files with no metadata or no file id are logged and skipped. Of the rest, only
            // entries whose NativeId differs ordinally from the current project's unique id are
            // added.
            if (dcf == null || !dcf.HasFileId())
            {
                var fileName = Path.GetFileName(file);
                Logger.LogError("Failed parsing local IFC: " + fileName + ResourceStringLoader.LookupString(1372468241), null);
            }
            else if (!string.Equals(dcf.NativeId, projectId, StringComparison.Ordinal))
            {
                var filePathMap = new LocalFileReference(dcf.FileId, dcf.Name, file, _Settings);
                list.Add(filePathMap);
            }
        }

        return (Tracked<List<LocalFileReference>>)list;
    }

    public GuidIdentifier ReadEntry(string path, long id)
    {
        return _Resolver.GetEntry(path, id);
    }

    private VersionedElementInfo CreateVersionInfo(EntryRequest request)
    {
        var job = new ExportJob(request.GetDocumentId(), request.GetName(), request.GetVersion(), this);
        var extension = Path.GetExtension(job.Name());
        var folder = GetLocalProjectPath();
        var documentId = job.Document();
        // The local name is the document id plus the extension of the job name, so id 42 and
        // "Tower.ifc" give "42.ifc" in the project folder.
        var localPath = Path.Combine(folder, documentId.ToString() + extension);
        var reference = new LocalFileReference(job.Document(), job.Name(), localPath, _Settings);
        return new VersionedElementInfo(job, reference, request.GetTimestamp());
    }
}
