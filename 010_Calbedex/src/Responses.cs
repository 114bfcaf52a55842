/*
 * Response and request shapes for file and project operations, each a set of public fields on a
 * shared base: command codes, folder lists, project info, uploaded and downloadable file details,
 * batches of file responses and language translations.
 */
using System;
using System.Collections.Generic;

internal sealed class CommandResponse : FileOperationResult
{
    public ResponseCode ResponseEnum;
}

internal sealed class FolderListResponse : FileOperationResult
{
    public List<FolderInfo> Folders;
}

internal sealed class ProjectResponse : FileOperationResult
{
    public ProjectInfo Project;
}

/// <summary>
/// The request's base type is parameterised with ProjectResponse, and ProjectID selects the
/// project.
/// </summary>
internal sealed class ProjectScopedRequest : EntityBase<ProjectResponse>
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

internal sealed class FolderInfo
{
    public long ID;
    /// <summary>
    /// This field is nullable, so a folder can have no parent.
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

internal sealed class LanguageEntry : FileOperationResult
{
    public string LanguageID;
    public string LanguageValue;
    public Dictionary<string, string> Translations;
}
