/// <summary>
/// The platform's answer to a ProjectRequest.
/// </summary>
internal sealed class FileListResponse : FileOperationResult
{
    /// <summary>
    /// The project's files, each as StoredItem holds it.
    /// </summary>
    public System.Collections.Generic.List<FileEntry> Files;

    internal sealed class FileEntry
    {
        public System.Guid Info;
        public string Key;
        public System.DateTime Created;
        public long Length;
    }
}
