/// <summary>
/// Operation result that carries one FileUpdateInfo entry per file in FileResponses.
/// </summary>
internal sealed class FileBatchResponse : OperationResult {
    public System.Collections.Generic.List<FileUpdateInfo> FileResponses;
}
