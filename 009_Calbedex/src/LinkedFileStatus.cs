/// <summary>
/// Whether a shared model is synced with its cloud file.
/// </summary>
public enum LinkedFileStatus
{
    NotSynced,
    Synced,
    CloudFileMissing,
    SyncedCloudFileMissing
}
