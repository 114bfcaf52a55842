internal static class AllocationResultMapper
{
    public static AllocationResultModel ToAllocationResultModel(this sw.ModelAllocationResult allocationResult)
    {
        if (allocationResult == null)
        {
            return null;
        }

        AllocationResultModel result = new AllocationResultModel();

        result.SetSuccessfulAllocations(allocationResult.SuccessfulAllocations
                ?.ConvertAll<ResultItem>(SuccessfulAllocationMapper.ToResultItem));
        result.SetResolvableConflicts(allocationResult.ResolvableConflicts
                ?.ConvertAll<AllocationConflictModel>(AllocationConflictMapper.ToConflictModel));
        result.SetUnresolvableConflicts(allocationResult.UnresolvableConflicts
                ?.ConvertAll<AllocationConflictModel>(AllocationConflictMapper.ToConflictModel));
        return result;
    }

    public static sw.ModelAllocationResult ToModelAllocationResult(this AllocationResultModel allocationResult)
    {
        if (allocationResult == null)
        {
            return null;
        }

        sw.ModelAllocationResult result = new sw.ModelAllocationResult();

        result.SuccessfulAllocations = allocationResult.GetSuccessfulAllocations()
                ?.ConvertAll<sw.SuccessfulAllocation>(SuccessfulAllocationMapper.ToSuccessfulAllocation);
        result.ResolvableConflicts = allocationResult.GetResolvableConflicts()
                ?.ConvertAll<sw.AllocationConflict>(AllocationConflictMapper.ToAllocationConflict);
        result.UnresolvableConflicts = allocationResult.GetUnresolvableConflicts()
                ?.ConvertAll<sw.AllocationConflict>(AllocationConflictMapper.ToAllocationConflict);
        return result;
    }
}
