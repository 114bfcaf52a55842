/*
 * Converts a model allocation result into ElementGroups: successful allocations become primary
 * items, resolvable conflicts become sheets and unresolvable conflicts become schedules. A null
 * result gives null.
 */
using System.Collections.Generic;

internal static class AllocationResultMapping {
    public static ElementGroups ToAllocationResult(this BimApiClient.ModelAllocationResult result) {
        if (result == null) {
            return null;
        }
        ElementGroups groups = new ElementGroups();
        List<BimApiClient.SuccessfulAllocation> successful = result.SuccessfulAllocations;
        // A null list reaches the setter as null through ?. instead of throwing.
        groups.SetPrimaryItems(successful?.ConvertAll<AssetRecord>(AllocationMapping.ToAllocationRecord));
        groups.SetSheets(result.ResolvableConflicts?.ConvertAll<ItemReference>(AllocationConflictMapper.ToConflictRecord));
        groups.SetSchedules(result.UnresolvableConflicts?.ConvertAll<ItemReference>(AllocationConflictMapper.ToConflictRecord));
        return groups;
    }
}
