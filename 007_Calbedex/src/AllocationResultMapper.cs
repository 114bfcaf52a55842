/// <summary>
/// Converts a view-model allocation result into an UploadBatch. Successful allocations become file
/// entries, and resolvable and unresolvable conflicts both go through the same conflict mapper,
/// into attachments and references respectively. A null result yields null.
/// </summary>
internal static class AllocationResultMapper
{
    public static UploadBatch ToAllocationResult(this ViewModels.ModelAllocationResult result)
    {
        if (result == null)
        {
            return null;
        }

        var batch = new UploadBatch();
        // Each list is mapped with ?., so a missing list reaches its setter as null, not as an
        // empty list.
        batch.SetEntries(result.SuccessfulAllocations?.ConvertAll<FileEntry2>(AllocationExtensions.ToAllocationModel));
        batch.SetAttachments(result.ResolvableConflicts?.ConvertAll<Attachment>(AllocationConflictMapper.ToConflictRecord));
        batch.SetReferences(result.UnresolvableConflicts?.ConvertAll<Attachment>(AllocationConflictMapper.ToConflictRecord));
        return batch;
    }
}
