/*
 * Holds an index range together with lists of PlanBounds to add and remove.
 */
using System.Collections.Generic;

internal sealed class SyncBatch
{
    public int StartIndex;
    public int EndIndex;
    public List<PlanBounds> additions = new List<PlanBounds>();
    public List<PlanBounds> removals = new List<PlanBounds>();
}
