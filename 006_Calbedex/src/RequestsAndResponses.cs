using System;
using System.Collections.Generic;

/// <summary>
/// Each request derives from RequestBase with its response type, which ties the request to the
/// result it returns.
/// </summary>
internal sealed class ProjectFoldersRequest : RequestBase<FolderListResponse>
{
    public long ProjectID;
}

internal sealed class FolderFilesRequest : RequestBase<FolderFilesResult>
{
    public long ProjectID;
    public long FolderID;
}

internal sealed class TranslationsRequest : RequestBase<LocalizationBundle>
{
    public long ProjectID;
}

internal sealed class ModelsRequest : RequestBase<ProjectModelsResult>
{
    public long ProjectID;
}

internal sealed class ProjectRequest : RequestBase<ProjectResponse>
{
    public long ProjectID;
}

/// <summary>
/// Asks for the building model sets of one project, limited to the listed model ids.
/// </summary>
internal sealed class BuildingModelsRequest : RequestBase<BuildingModelSetResult>
{
    public long ProjectID;
    public List<long> BuildingModelIds;
}

internal sealed class AccessibleProjectList : ResponseBase
{
    public List<ProjectSummary> AccessibleProjects;
}

internal sealed class ProjectResponse : ResponseBase
{
    public ProjectSummary Project;
}

internal sealed class FolderListResponse : ResponseBase
{
    public List<FolderInfo> Folders;
}

internal sealed class LocalizationBundle : ResponseBase
{
    public string LanguageID;
    public string LanguageValue;
    public Dictionary<string, string> Translations;
}

/// <summary>
/// ParentID is null for a top-level folder; the two lists hold the ids of metadata required for
/// drawings and for models in this folder.
/// </summary>
internal sealed class FolderInfo
{
    public long ID;
    public long? ParentID;
    public string Name;
    public bool CanWrite;
    public List<long> RequiredDrawingMetadata;
    public List<long> RequiredModelMetadata;
}

internal sealed class FileDownloadInfo : FileRecordBase
{
    public string DownloadUrl;
    public string FileName;
    public string NativeId;
    public long DisciplineId;
    public string CheckSum;
}

internal sealed class FileRecord : FileRecordBase
{
    public string FileId;
    public string FileName;
    public DateTime UpdatedDate;
    public long DisciplineId;
}

/// <summary>
/// This type derives from the file record base rather than ResponseBase, unlike the other responses
/// here.
/// </summary>
internal sealed class FileListResponse : FileRecordBase
{
    public List<FileRecord> FileResponses;
}

internal sealed class ConnectionInfo
{
    public string Host;
    public string UserName;
    public string Token;
}
