using System;
using System.Collections.Generic;

/// <summary>
/// Request for one project's data by numeric ProjectID.
/// </summary>
internal sealed class ProjectDataRequest : EntityBase<ProjectContext>
{
    public long ProjectID;
}

internal sealed class ProjectOptionsRequest : EntityBase<FolderTree>
{
    public long ProjectID;
}

internal sealed class ProjectContext : ProjectNodeBase
{
    public UserAccount Project;
}

internal sealed class ResponseContext : ProjectNodeBase
{
    public ResponseCode ResponseEnum;
}

internal sealed class UserProjectAccess : ProjectNodeBase
{
    public List<UserAccount> AccessibleProjects;
}

/// <summary>
/// Fields are public and mutable, so a caller that shares an instance also shares its changes.
/// </summary>
internal sealed class FileRecord2 : ItemBase
{
    public string FileId;
    public string FileName;
    public DateTime UpdatedDate;
    public long DisciplineId;
}

internal sealed class DownloadableFile : ItemBase
{
    public string DownloadUrl;
    public string FileName;
    public string NativeId;
    public long DisciplineId;
    /// <summary>
    /// Checksum is carried with the download URL so the downloaded file can be checked against it.
    /// </summary>
    public string CheckSum;
}

internal sealed class FolderFileInfo
{
    public string FileName;
    public string GUID;
    public long FolderID;
}
