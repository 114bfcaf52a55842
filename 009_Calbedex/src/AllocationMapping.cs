/// <summary>
/// Converts a successful allocation to an AssetRecord, with version from ModelId and name from
/// ExternalId; null yields null.
/// </summary>
internal static class AllocationMapping
{
    public static AssetRecord ToAllocationRecord(this BimApiClient.SuccessfulAllocation allocation)
    {
        if (allocation == null)
        {
            return null;
        }

        var record = new AssetRecord();
        record.SetVersion(allocation.ModelId);
        record.SetName(allocation.ExternalId);
        return record;
    }
}
