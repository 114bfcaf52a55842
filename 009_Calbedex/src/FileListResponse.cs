/// <summary>
/// The platform's answer to a ProjectRequest.
/// </summary>
internal sealed class FileListResponse : FileOperationResult
{
    /// <summary>
    /// The project's files (as 006's answer of the same name and 007's FileBatchResponse have them).
    /// </summary>
    public System.Collections.Generic.List<FileUpdateInfo> FileResponses;
}
