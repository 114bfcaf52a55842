/*
 * Upload result that extends ItemBase and lists FileRecord2 responses, aliased here as file
 * revisions.
 */
using FileEntryBase = ItemBase;
using FileRevision = FileRecord2;
internal sealed class FileUploadResponse : FileEntryBase
{
    public List<FileRevision> FileResponses;
}
