using System;
using System.Collections.Generic;

/// <summary>
/// Request for the contents of one folder; both IDs are needed to address it, since FolderID is
/// scoped by ProjectID.
/// </summary>
internal sealed class ProjectFolderRequest : EntityBase<DrawingRecord>
{
    public long ProjectID;
    public long FolderID;
}
internal sealed class ProjectContext : FileOperationResult
{
    public UserAccount Project;
}
/// <summary>
/// Identifies a file by name and GUID within the folder given by FolderID.
/// </summary>
internal sealed class RequestFileRecord
{
    public string FileName;
    public string GUID;
    public long FolderID;
}
/// <summary>
/// Both members are nullable; null means no project has been recorded yet.
/// </summary>
internal sealed class UserPreferences : FileOperationResult
{
    public long? LatestProjectID;
    public DateTime? LastLogProjectOpen;
}
internal sealed class ResponseContext : FileOperationResult
{
    public LegacyStatus ResponseEnum;
}
internal sealed class ProjectRequest2 : EntityBase<FolderTree>
{
    public long ProjectID;
}
internal sealed class LanguageSettings : FileOperationResult
{
    public string LanguageID;
    public string LanguageValue;
    public Dictionary<string, string> Translations;
}
