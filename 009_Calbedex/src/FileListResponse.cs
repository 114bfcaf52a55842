/// <summary>
/// The platform's answer to a ProjectRequest.
/// </summary>
internal sealed class FileListResponse : FileOperationResult
{
}
