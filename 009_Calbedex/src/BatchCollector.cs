/*
 * Holds two lists that LoopBuilder.BuildLoops fills from a model: the primary keys and the linked
 * nodes. The lists are created once, and Clear empties both so one collector can be reused across
 * Collect calls.
 */
using System.Collections.Generic;

internal sealed class BatchCollector
{
    internal readonly List<ModelKey> primaryItems;

    internal readonly List<LinkedNode> secondaryItems;

    public BatchCollector()
    {
        primaryItems = new List<ModelKey>();
        secondaryItems = new List<LinkedNode>();
    }
    
    public void Clear()
    {
        this.primaryItems.Clear();
        this.secondaryItems.Clear();
    }
    
    public void Collect(JoinedItemList model, PolyType task, bool mergeModels)
    {
        LoopBuilder.BuildLoops(model, task, mergeModels, this.primaryItems, this.secondaryItems);
    }
}
