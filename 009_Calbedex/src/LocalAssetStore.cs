/*
 * Keeps model files in a per-user local folder and records an identity for each one in a settings
 * store keyed by file path. The storage path ends in the view host's current source timestamp and
 * is recomputed on every call. GetDetails downloads a file through the session's project-query
 * service and saves its identity at the path CreateValueBinding predicts. GetAllLevels then lists
 * files whose identity is complete. Calls needing that service return a missing or failed result
 * when it is absent.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

public sealed class LocalAssetStore : IProjectDataService
{   private readonly IPathResolver pathResolver;
    private readonly ISettingsStore settingsStore;
    private readonly IDocumentLookup documentLookup;
    private readonly IViewHost viewHost;
    /// <summary>
    /// Path.GetExtension includes the leading dot and List.Contains compares case-sensitively, so
    /// entries must match that form exactly.
    /// </summary>
    private readonly List<string> extensions = new List<string>
    {StringTable.kjf(1874186116)
    };
    public LocalAssetStore(IPathResolver resolver, IViewHost host)
    {
         viewHost = host;
        pathResolver = resolver;
        settingsStore = new MetadataStore();
        documentLookup = new ObjectKeyFactory();
        if (!Directory.Exists(GetRootDirectory()))
        {
             Directory.CreateDirectory(GetRootDirectory());
        }
        // Only the folder for the host state at construction is created; later calls recompute the
        // path from the host's current state.
        string location = GetStorageDirectory();
        if (!Directory.Exists(location))
        {
             Directory.CreateDirectory(location);
        } }
    private string GetRootDirectory()
    {
         return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), StringTable.kjf(1874128295), StringTable.kjf(1874183699), StringTable.kjf(1874182826)); }
    public static LocalAssetStore Create(IPathResolver resolver, IViewHost host)
    {
         return new LocalAssetStore(resolver, host); }
    public Result2<string> GetNameByKey(string file)
    {
         // A stored non-empty Hash is returned directly; otherwise the file text is read, stored
         // as the Hash and returned, so a file without an identity gains one holding only that
         // Hash.
         ModelIdentity identity = settingsStore.GetSetting(file) ?? new ModelIdentity();
        if (!string.IsNullOrEmpty(identity.Hash))
        {
             return (Result2<string>)identity.Hash;
        }
        string text = UniqueIdParser.ReadFileText(file);
        identity.Hash = text;
        settingsStore.SetSetting(file, identity);
        return (Result2<string>)text; }
    public Result2<List<FileSource>> GetAllLevels()
    {
         // Top-level files only, filtered by extension.
         List<string> list = Directory.GetFiles(GetStorageDirectory()).Where(f => extensions.Contains(Path.GetExtension(f))).ToList();
        string @namespace = pathResolver.GetOutputPath();
        List<FileSource> result = new List<FileSource>();
        foreach (string item in list)
        {
             ModelIdentity identity = settingsStore.GetSetting(item);
            // Files with no identity or an incomplete one are logged by name and skipped, not
            // removed.
            if (identity == null || !identity.IsComplete())
            {
                 string fileName = Path.GetFileName(item);
                FileLogger.Error(StringTable.kjf(1874182754) + fileName + StringTable.kjf(1874182664), null);
                continue;
            }
            // Ordinal comparison: a file whose NativeId exactly matches the resolver's output path
            // is left out.
            if (!string.Equals(identity.NativeId, @namespace, System.StringComparison.Ordinal))
            {
                result.Add(new FileSource(identity.FileId, identity.Name, item, pathResolver));
            }
        }
        return (Result2<List<FileSource>>)result; }
    private string GetStorageDirectory()
    {
         // With no host or no current source the last segment is empty, which Path.Combine skips,
         // so files land directly in the subfolder.
         return Path.Combine(GetRootDirectory(), StringTable.kjf(1874182522), viewHost?.GetState().GetSource()?.Timestamp.ToString() ?? string.Empty); }
    public Identifier CreateEntry(string path, long size)
    {
         return documentLookup.FindDocument(path, size); }
    // The project's shared files, their hashes and a file's download are asked of the session's
    // project-query service (missing while the session has no project). The upload of this model
    // has no request of that service (nothing gives the binary slot an upload needs); it answers
    // that it cannot be reached.
    private const string NoProjectService = "No project-query service: the platform's shared models cannot be reached.";
    private IProjectQueryService? GetProjectQueryService() => viewHost?.GetViewModel()?.GetProjectQueryService();
    public Result2<string> GetDisplayName(Identifier identifier)
    {
        return GetProjectQueryService()?.GetDisplayName(identifier) ?? Result2<string>.CreateMissing(NoProjectService);
    }
    public Result2<List<ValueBinding>> GetAllCategories()
    {
        Result2<List<StoredItem>>? files = GetProjectQueryService()?.GetCategories();
        if (files == null || !files.CheckValid())
            return Result2<List<ValueBinding>>.CreateMissing(files?.ValueName ?? NoProjectService);
        return files.RequireValue().Select(CreateValueBinding).ToList();
    }
    /// <summary>
    /// Fetches the file where the project's file list keeps it (its id and extension) and stores
    /// the identity the platform gives with it, so GetAllLevels lists it.
    /// </summary>
    public OperationResult2 GetDetails(Identifier identifier)
    {
        Result2<ModelSet>? details = GetProjectQueryService()?.GetDetails(identifier);
        if (details == null || !details.CheckValid())
            return new OperationResult2(identifier.ToString(), false, details?.ValueName ?? NoProjectService);
        ModelSet file = details.RequireValue();
        // Named by identifier plus the remote file's extension, the same path CreateValueBinding
        // builds, so bindings point at where the download lands.
        string path = Path.Combine(GetStorageDirectory(), identifier.ToString() + Path.GetExtension(file.FileName));
        new ApiClient2().DownloadFile(file.DownloadUrl, path);
        // Keyed by the downloaded path so GetAllLevels finds it; storing the checksum as Hash lets
        // GetNameByKey answer without reading the file.
        settingsStore.SetSetting(path, new ModelIdentity { FileId = identifier, NativeId = file.NativeId, Name = file.FileName, DisciplineId = file.DisciplineId, Hash = file.CheckSum });
        return new OperationResult2(identifier.ToString(), true);
    }
    public OperationResult2 UploadFile(IUploadTarget target)
    {
        // Always fails, naming the target, without contacting any service.
        return new OperationResult2(target.GetTargetName(), false, NoProjectService);
    }
    private ValueBinding CreateValueBinding(StoredItem c)
    {
         Identifier uiTime;
        ExportRecord record = new ExportRecord(c.GetInfo(), c.GetKey(), c.GetCreated(), this);
        string extension = Path.GetExtension(record.GetFileName());
        string newFSRootDir = GetStorageDirectory();
        uiTime = record.GetId();
        string path = Path.Combine(newFSRootDir, uiTime.ToString() + extension);
        FileSource source = new FileSource(record.GetId(), record.GetFileName(), path, pathResolver);
        // The stored item's length travels with the binding, next to the predicted local file.
        return new ValueBinding(record, source, c.GetLength());
    }
}
