/*
 * Acts as a root node: its parent and owner are itself, it is always enabled, has no tags, and
 * takes its name from the string table.
 */
using System.Collections.Generic;

internal sealed class DefaultContext : NamedEntity
{
    public sealed override string GetName()
    {
        return StringTable.kjf(1874165292);
    }

    public sealed override IReadOnlyList<string> GetTags()
    {
        return new List<string>();
    }

    /// <summary>
    /// A parent walk that stops only on null would never end here.
    /// </summary>
    public sealed override INode GetParent()
    {
        return this;
    }

    public sealed override INode GetOwner()
    {
        return this;
    }

    public sealed override bool IsEnabled()
    {
        return true;
    }
}
