using System.Collections.Generic;

/// <summary>
/// A model file of the project as the platform lists it: its master id, folder, building model,
/// name, version, path and metadata values.
/// </summary>
public sealed class Attachment : ICalbedexUser
{
    private Identifier2? masterId;
    private string externalId;
    private long folderId;
    private long? buildingModelId;
    private long? buildingModelBaseId;
    private string drawingExternalId;
    private string buildingModelExternalId;
    private string name;
    private string version;
    private string path;
    private List<IFileInfo> metadata;

    public void SetMasterId(Identifier2? value) => masterId = value;

    public string GetExternalId() => externalId;

    public void SetExternalId(string value) => externalId = value;

    public long GetFolderId() => folderId;

    public void SetFolderId(long value) => folderId = value;

    public long? GetBuildingModelId() => buildingModelId;

    public void SetBuildingModelId(long? value) => buildingModelId = value;

    public long? GetBuildingModelBaseId() => buildingModelBaseId;

    public void SetBuildingModelBaseId(long? value) => buildingModelBaseId = value;

    public string GetDrawingExternalId() => drawingExternalId;

    public void SetDrawingExternalId(string value) => drawingExternalId = value;

    public string GetBuildingModelExternalId() => buildingModelExternalId;

    public void SetBuildingModelExternalId(string value) => buildingModelExternalId = value;

    public string GetName() => name;

    public void SetName(string value) => name = value;

    public string GetVersion() => version;

    public void SetVersion(string value) => version = value;

    public string GetPath() => path;

    public void SetPath(string value) => path = value;

    public void SetMetadata(List<IFileInfo> value) => metadata = value;

    /// <summary>The file's master id.</summary>
    public Identifier2? GetUserSiteId() => masterId;

    public void SetUserSiteId(Identifier2? value) => masterId = value;

    /// <summary>The file's metadata values; never null.</summary>
    public List<IFileInfo> GetPermissions() => metadata ?? new List<IFileInfo>();

    /// <summary>The file's name, as the mapping lists show it.</summary>
    public string GetEmail() => name;

    /// <summary>The folder the file is in.</summary>
    public Identifier2? GetOrganizationId() => (Identifier2)folderId;

    /// <summary>The file's path in the project.</summary>
    public string GetDisplayName() => path;
}
