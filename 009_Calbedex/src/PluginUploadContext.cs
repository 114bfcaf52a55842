/// <summary>
/// Holds the state of one plugin upload, taken from an uploaded file and an export package. The
/// constructor wraps the package in a FileCacheEntry session and copies the file's building model
/// id, external id, native file GUID, metadata and source. UploadId and UploadName stay writable.
/// Result stays unset until SetResult stores a ByteRange, which is the only way to set it from
/// outside.
/// </summary>
internal class PluginUploadContext
{
    private long uploadId;
    private string uploadName;
    private readonly string sourcePath;
    private FileCacheEntry session;
    private ByteRange result;
    private readonly RoomLevelMapper settings;
    private readonly ElementRecord options;

    public PluginUploadContext(UploadedFileBase file, ExportPackage package)
    {
        SetSession(new FileCacheEntry(package));
        UploadId = file.GetBuildingModelId();
        UploadName = file.BuildingModelExternalId;
        sourcePath = file.GetNativeFileGuid();
        settings = file.Metadata;
        options = file.GetSource();
    }

    public long UploadId
    {
        get => uploadId;
        set => uploadId = value;
    }

    public string UploadName
    {
        get => uploadName;
        set => uploadName = value;
    }

    public string SourcePath => sourcePath;

    public FileCacheEntry GetSession() => session;

    private void SetSession(FileCacheEntry value)
    {
        session = value;
    }

    public ByteRange Result
    {
        get => result;
        private set => result = value;
    }

    public RoomLevelMapper Settings => settings;

    public ElementRecord Options => options;

    public void SetResult(ByteRange value)
    {
        Result = value;
    }
}
