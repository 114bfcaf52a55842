internal sealed class FileUploadResponse : FileEntryBase
{
    public List<FileRevision> FileResponses;
}
