using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class CompositeItems : NamedEntity
{
    public readonly IReadOnlyList<INode> Items = null!;
    public CompositeItems(params INode[] nodes)
    {
        // Duplicates are dropped before the count check, so at least two distinct nodes are
        // required.
        Items = nodes.Distinct().ToList();
        if (Items.Count < 2)
        {
            throw new TooFewNodesException(Items.Count);
        }
    }
    public sealed override string GetName()
    {
        return string.Join(@" + ", Items.Select(item => item.GetName()));
    }
    public sealed override IReadOnlyList<string> GetTags()
    {
        // Tags from different items are concatenated, and duplicate tags are kept.
        return Items.SelectMany(item => item.GetTags()).ToList();
    }
    /// <summary>
    /// This removes NullEntry items. It returns this when none were present, the single survivor
    /// when one is left, and a new composite otherwise. It throws if every item was a NullEntry.
    /// </summary>
    public sealed override INode GetParent()
    {
        INode[] remaining = Items.Where(item => !(item is NullEntry)).ToArray();
        if (remaining.Length == Items.Count)
        {
            return this;
        }
        switch (remaining.Length)
        {
            case 0:
            throw new InvalidOperationException(@"Can't simplify to empty");
            case 1:
            return remaining[0];
            default:
            return new CompositeItems(remaining);
        }
    }
    /// <summary>
    /// A NullEntry is appended at most once, so calling this again returns the same instance.
    /// </summary>
    public sealed override INode GetOwner()
    {
        if (Items.Any(item => item is NullEntry))
        {
            return this;
        }
        return new CompositeItems([.. Items, new NullEntry()]);
    }
    /// <summary>
    /// True exactly when GetOwner would return this.
    /// </summary>
    public sealed override bool IsEnabled()
    {
        return Items.Any(item => item is NullEntry);
    }
}
