namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

/// <summary>
///     Generates a JsonObject with the relevant fields for a specific file array
/// </summary>
public class PluginWeb_LinkedFile
{
    /// <summary>
    ///     Instantiate the jsonObject
    /// </summary>
    /// <param name="linkedFile">The linked file</param>
    public PluginWeb_LinkedFile(ValueBinding linkedFile)
    {
        _linkedFile = linkedFile;
        // Missing-cloud status applies only when the model's file is kept locally and not linked in
        // the project; otherwise the sync check alone decides.
        var isCloudFileMissing = _linkedFile.GetRecordBody().CanView() && !_linkedFile.GetRecordBody().CanEdit();
        // Four states come from two flags: missing cloud file plus record gives
        // SyncedCloudFileMissing, record alone gives Synced.
        Status = isCloudFileMissing
            ? _linkedFile.HasRecord() ? LinkedFileStatus.SyncedCloudFileMissing : LinkedFileStatus.CloudFileMissing
            : _linkedFile.HasRecord() ? LinkedFileStatus.Synced : LinkedFileStatus.NotSynced;
    }

    /// <summary>
    /// All remaining properties read from this binding on each access, so their values follow later
    /// changes to it.
    /// </summary>
    private readonly ValueBinding _linkedFile;

    /// <summary>
    ///     Sync status of the file
    /// </summary>
    public LinkedFileStatus Status;

    /// <summary>
    ///     Id of the file
    /// </summary>
    public string FileId => _linkedFile.GetRecordInfo().GetId().ToString();

    /// <summary>
    ///     Name of the file (e.g ee_dh_du_du)
    /// </summary>
    public string Name => _linkedFile.GetRecordInfo().GetFileName();

    /// <summary>
    ///     Date the file was updated (e.g 2021-04-03T09:17:36)
    /// </summary>
    public string UpdatedDate => _linkedFile.GetRecordInfo().GetWriteTime().ToString();

    /// <summary>
    ///     Indicates if the file is Selected
    /// </summary>
    public bool IsSelected { get; set; }

    /// <summary>
    ///     The title of the file
    /// </summary>
    public string Title => "View";

    /// <summary>
    ///     The activeView name, e.g floorplan
    /// </summary>
    public string ActiveView => "Model";

    /// <summary>
    ///     The drawing Discipline Id
    /// </summary>
    public string DisciplineId => _linkedFile.GetRecordId().ToString();

    /// <summary>
    ///     Indicate if this file can be removed
    /// </summary>
    public bool CanRemove => _linkedFile.GetRecordBody().CanEdit();
}

/// <summary>
/// Copies the discipline's Id and Name once at construction; later changes to the discipline are
/// not reflected.
/// </summary>
public class PluginWeb_UserGroupInfo
{
    public PluginWeb_UserGroupInfo(ModelRef userGroupInfo)
    {
        Id = userGroupInfo.Id.ToString();
        Name = userGroupInfo.Name;
    }

    public string Id { get; set; }

    public string Name { get; set; }
}
