using ViewModels = BimApiClient;
/// <summary>
/// Extension methods for allocations returned by the server.
/// </summary>
internal static class AllocationExtensions
{
    /// <summary>
    /// Converts the allocation into a file entry.
    /// </summary>
    public static FileEntry2 ToAllocationModel(this ViewModels.SuccessfulAllocation assignment)
    {
        // A null allocation gives a null entry instead of throwing, so callers must check the
        // result.
        if (assignment == null)
            return null;

        var modelId = new FileEntry2();
        // The model id goes into the size field and the external id into the file name, so readers
        // of those fields get these values.
        modelId.SetSizeBytes(assignment.ModelId);
        modelId.SetFileName(assignment.ExternalId);
        return modelId;
    }
}
