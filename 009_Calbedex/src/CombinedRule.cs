/*
 * Pairs two nodes into one named entity whose name wraps both node names and whose tags are the
 * first node's tags followed by the second's. The constructor checks only the first node against
 * the supported kinds, looking inside composites. The entity is its own parent, is never enabled,
 * and builds a new owner composite on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class CombinedRule : NamedEntity
{
    #region Fields
    private readonly INode m_first;
    private readonly INode m_second;
    #endregion Fields

    #region Constructors
    public CombinedRule(INode first, INode second)
    {
        m_first = first;
        m_second = second;
        if (!IsSupported(first))
            throw new ArgumentOutOfRangeException(StringTable.kjf(1874165162), StringTable.kjf(1874165087) + first.GetName());
    }//CombinedRule()
    #endregion Constructors

    #region Methods
    public sealed override string GetName()
    {
        // The first node's name always comes before the second's, with three fixed strings around
        // and between them.
        return StringTable.kjf(1874165111) + m_first.GetName() + StringTable.kjf(1874131710) + m_second.GetName() + StringTable.kjf(1874170361);
    }//GetName()

    public sealed override IReadOnlyList<string> GetTags()
    {
        // Duplicate tags are kept in order, and the result is a new list built on each call.
        return m_first.GetTags().Concat(m_second.GetTags()).ToList();
    }//GetTags()

    public sealed override INode GetParent()
    {
        return this;
    }//GetParent()

    public sealed override INode GetOwner()
    {
        // Each call makes a new composite holding this rule followed by a NullEntry.
        return new CompositeItems(new INode[] { this, new NullEntry() });
    }//GetOwner()

    public sealed override bool IsEnabled()
    {
        return false;
    }//IsEnabled()

    private static bool IsSupported(INode node)
    {
        // Every non-NullEntry item is checked recursively, so a composite with no items, or with
        // only NullEntry items, passes because All is true on an empty sequence.
        if (node is CompositeItems composite)
            return composite.Items.Where(item => !(item is NullEntry)).All(IsSupported);

        return node is ContainerNode || node is PlaceholderNode || node is TitledItem || node is DefaultDescriptor;
    }//IsSupported()
    #endregion Methods
}//CombinedRule
