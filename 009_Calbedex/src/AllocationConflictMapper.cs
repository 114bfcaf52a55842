/// <summary>
/// Turns an API allocation conflict into an ItemReference, using ConflictingModelId as the item id
/// and ExternalId as the label; a null input gives null.
/// </summary>
internal static class AllocationConflictMapper
{
    public static ItemReference ToConflictRecord(
        this BimApiClient.AllocationConflict ApiAllocationConflict)
    {
        if (ApiAllocationConflict == null)
        {
            return null;
        }

        ItemReference ret = new ItemReference();
        ret.SetItemId(ApiAllocationConflict.ConflictingModelId);
        ret.SetItemLabel(ApiAllocationConflict.ExternalId);
        return ret;
    }

}
