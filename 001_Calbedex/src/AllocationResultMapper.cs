/*
 * Converts between ModelAllocationResult and ProjectExportData in both directions, pairing
 * successful allocations with the item list, resolvable conflicts with child items, and
 * unresolvable conflicts with extra items. A null source gives null, and a null list stays null
 * instead of becoming empty.
 */
using AppModels;
internal static class AllocationResultMapper
{
    public static ProjectExportData ToLocalAllocationResult(this ModelAllocationResult a)
    {
        if (a == null)
            return null;
        ProjectExportData result = new ProjectExportData();
        result.SetItemList(a.SuccessfulAllocations?.ConvertAll(SuccessfulAllocationConverter.ToLocal));
        result.SetChildItems(a.ResolvableConflicts?.ConvertAll(AllocationConflictConverter.ToLocal));
        result.SetExtraItems(a.UnresolvableConflicts?.ConvertAll(AllocationConflictConverter.ToLocal));
        return result;
    }

    public static ModelAllocationResult ToModelAllocationResult(this ProjectExportData a)
    {
        if (a == null)
            return null;
        ModelAllocationResult result = new ModelAllocationResult
        {
            SuccessfulAllocations = a.GetItemList()?.ConvertAll(SuccessfulAllocationConverter.ToModel),
        };
        // Both directions must keep the same list pairing, or a round trip would move conflicts
        // into the wrong list.
        result.ResolvableConflicts = a.GetChildItems()?.ConvertAll(AllocationConflictConverter.ToModel);
        result.UnresolvableConflicts = a.GetExtraItems()?.ConvertAll(AllocationConflictConverter.ToModel);
        return result;
    }
}
