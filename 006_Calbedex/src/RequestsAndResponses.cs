/*
 * Declares the data shapes for project API calls. Each request derives from EntityBase with its
 * result type as the generic argument, which pairs it with one fetch. Responses derive from
 * FileOperationResult or FileRecordBase and carry plain public fields.
 */
using System;
using System.Collections.Generic;

internal sealed class FolderFilesRequest : EntityBase<FolderFilesResult>
{
    public long ProjectID;
    public long FolderID;
}

internal sealed class ModelsRequest : EntityBase<ProjectModelsResult>
{
    public long ProjectID;
}

internal sealed class ProjectRequest : EntityBase<ProjectResponse>
{
    public long ProjectID;
}

internal sealed class BuildingModelsRequest : EntityBase<BuildingModelSetResult>
{
    public long ProjectID;
    public List<long> BuildingModelIds;
}

internal sealed class AccessibleProjectList : FileOperationResult
{
    public List<ProjectSummary> AccessibleProjects;
}

internal sealed class ProjectResponse : FileOperationResult
{
    public ProjectSummary Project;
}

internal sealed class FolderListResponse : FileOperationResult
{
    public List<FolderInfo> Folders;
}

internal sealed class FolderInfo
{
    public long ID;
    /// <summary>
    /// ParentID is nullable, unlike ID, so a folder can have no parent value.
    /// </summary>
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
    /// <summary>
    /// The checksum is kept as text beside the download URL.
    /// </summary>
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
/// Derives from FileRecordBase while also holding a list of FileRecord, which shares that base.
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
