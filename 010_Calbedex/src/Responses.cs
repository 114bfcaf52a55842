using System;
using System.Collections.Generic;

internal sealed class CommandResponse : ResponseBase
{
    public ResponseCode ResponseEnum;
}

internal sealed class FolderListResponse : ResponseBase
{
    public List<FolderInfo> Folders;
}

internal sealed class ProjectResponse : ResponseBase
{
    public ProjectInfo Project;
}

/// <summary>
/// The type argument pairs this request with ProjectResponse. FolderProjectRequest does the same
/// for FolderListResponse.
/// </summary>
internal sealed class ProjectScopedRequest : RequestBase<ProjectResponse>
{
    public long ProjectID;
}

internal sealed class UploadedFileInfo : FileResponseBase
{
    public string FileId;
    public string FileName;
    public DateTime UpdatedDate;
    public long DisciplineId;
}

internal sealed class UserProjectsResponse : ResponseBase
{
    public List<ProjectInfo> AccessibleProjects;
}

internal sealed class ProjectHistory : ResponseBase
{
    /// <summary>
    /// Both fields are nullable, so a history with no recorded project or open time can be
    /// represented, and readers must check HasValue.
    /// </summary>
    public long? LatestProjectID;
    public DateTime? LastLogProjectOpen;
}

internal sealed class FolderInfo
{
    public long ID;
    /// <summary>
    /// Unlike ID, ParentID may be null, so tree walks need a case for folders with no parent.
    /// </summary>
    public long? ParentID;
    public string Name;
    public bool CanWrite;
    public List<long> RequiredDrawingMetadata;
    public List<long> RequiredModelMetadata;
}

internal sealed class DownloadableFile : FileResponseBase
{
    public string DownloadUrl;
    public string FileName;
    public string NativeId;
    public long DisciplineId;
    public string CheckSum;
}

internal sealed class FileResponseBatch : FileResponseBase
{
    public List<UploadedFileInfo> FileResponses;
}

internal sealed class LanguageEntry : ResponseBase
{
    public string LanguageID;
    public string LanguageValue;
    public Dictionary<string, string> Translations;
}

internal sealed class FolderProjectRequest : RequestBase<FolderListResponse>
{
    public long ProjectID;
}
