/// <summary>
/// The handle IndexedPriorityQueue and SortedPool give back for an added item: its slot, by which
/// Remove finds the item again.
/// </summary>
internal struct DepthLimit
{
    internal int depth;
}
