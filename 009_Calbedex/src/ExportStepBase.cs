/*
 * A named node that is always disabled, has a looked-up name and a new empty tag list on each
 * call, is its own parent, and whose owner is a new composite of itself and a NullEntry.
 */
using System;
using System.Collections.Generic;

internal sealed class ExportStepBase : NamedEntity
{
    public override String GetName()
    {
        return StringTable.Get(1874165199);
    }

    public override IReadOnlyList<String> GetTags()
    {
        return new List<String>();
    }

    public override INode GetParent()
    {
        return this;
    }

    public override INode GetOwner()
    {
        return new CompositeItems(new INode[] { this, new NullEntry() });
    }

    public override Boolean IsEnabled()
    {
        return false;
    }
}
