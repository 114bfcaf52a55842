/*
 * Holds the state of one file entry. The constructor copies the native CAD name, file GUID,
 * building model id, external id, asset type and file name from a PluginWeb_File. Label, display
 * name, tag, sort order, preview, metadata and source start unset and are filled later through
 * public setters that forward to private setters.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal abstract class UploadedFileBase {
    private string? _label;

    /// <summary>
    /// Assigned only in the constructor and read-only afterwards.
    /// </summary>
    public readonly string NativeCadName;

    private string? _displayName;

    private string? _fileName;

    private string? _nativeFileGuid;

    private long _buildingModelId;

    private string? _buildingModelExternalId;

    /// <summary>
    /// Set from the source file in the constructor. Its property setter is private, so it cannot
    /// change afterwards.
    /// </summary>
    private ModelType _fileAssetType;

    private string? _tag;

    private int? _sortOrder;

    private BoxPropertyFilter? _preview;

    private RoomLevelMapper? _metadata;

    private ElementRecord? _source;

    /// <summary>
    /// Fields not copied here keep their default value (null) until a setter runs.
    /// </summary>
    protected UploadedFileBase(PluginWeb_File file) {
        NativeCadName = file.NativeCadName;
        SetNativeFileGuid(file.NativeFileGuid);
        // The explicit cast converts the file's BuildingModelId to the long stored here.
        SetBuildingModelId((long)file.BuildingModelId);
        // Unlike FileAssetType, this property has a public setter, so callers may replace it after
        // construction.
        BuildingModelExternalId = file.BuildingModelExternalId;
        FileAssetType = file.FileAssetType;
        SetFileName(file.FileName);
    }

    public string? GetLabel() {
        return this._label;
    }

    /// <summary>
    /// Writes happen only through SetLabel, which keeps the public write path in one place.
    /// </summary>
    private void SetLabelCore(string? value) {
        this._label = value;
    }

    public string? DisplayName {
        get {
            return this._displayName;
        }
        private set {
            this._displayName = value;
        }
    }

    public string? GetFileName() {
        return this._fileName;
    }

    private void SetFileName(string? value) {
        this._fileName = value;
    }

    public string? GetNativeFileGuid() {
        return this._nativeFileGuid;
    }

    private void SetNativeFileGuid(string? value) {
        this._nativeFileGuid = value;
    }

    public long GetBuildingModelId() {
        return this._buildingModelId;
    }

    public void SetBuildingModelId(long value) {
        this._buildingModelId = value;
    }

    public string? BuildingModelExternalId {
        get {
            return this._buildingModelExternalId;
        }
        set {
            this._buildingModelExternalId = value;
        }
    }

    public ModelType FileAssetType {
        get {
            return this._fileAssetType;
        }
        private set {
            this._fileAssetType = value;
        }
    }

    public string? GetTag() {
        return this._tag;
    }

    private void SetTagCore(string? value) {
        this._tag = value;
    }

    public int? GetSortOrder() {
        return this._sortOrder;
    }

    private void SetSortOrderCore(int? value) {
        this._sortOrder = value;
    }

    public BoxPropertyFilter? Preview {
        get {
            return this._preview;
        }
        private set {
            this._preview = value;
        }
    }

    public RoomLevelMapper? Metadata {
        get {
            return this._metadata;
        }
        private set {
            this._metadata = value;
        }
    }

    public ElementRecord? GetSource() {
        return this._source;
    }

    private void SetSourceCore(ElementRecord? value) {
        this._source = value;
    }

    public void SetTag(string? value) {
        SetTagCore(value);
    }

    public void SetSortOrder(int? value) {
        SetSortOrderCore(value);
    }

    public void SetLabel(string? value) {
        SetLabelCore(value);
    }

    /// <summary>
    /// Writes DisplayName, not the file name that GetFileName returns; that one is fixed in the
    /// constructor.
    /// </summary>
    public void SetCadFileName(string? value) {
        DisplayName = value;
    }

    /// <summary>
    /// Preview, Metadata and DisplayName have private setters, so these methods are the only way to
    /// change them from outside.
    /// </summary>
    public void SetPreview(BoxPropertyFilter? value) {
        Preview = value;
    }

    public void SetMetadata(RoomLevelMapper? value) {
        Metadata = value;
    }

    public void SetSource(ElementRecord? value) {
        SetSourceCore(value);
    }
}
