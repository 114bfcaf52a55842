/*
 * Presents another node under an altered name with its tags passed through; it is its own parent,
 * is never enabled, and each owner request builds a new composite.
 */
using System.Collections.Generic;

internal sealed class WrappedValue : NamedEntity
{
    public readonly INode Wrapped;

    public WrappedValue(INode wrapped)
    {
        Wrapped = wrapped;
    }
    
    public sealed override string GetName()
    {
        // A composite gets strings on both sides of its name; any other node gets only a trailing
        // one.
        if (Wrapped is CompositeItems composite)
        {
            return StringTable.Get(1874086975) + composite.GetName() + StringTable.Get(1874165282);
        }

        return Wrapped.GetName() + StringTable.Get(1874165208);
    }

    public sealed override IReadOnlyList<string> GetTags() => Wrapped.GetTags();

    public sealed override INode GetParent() => this;
    
    public sealed override INode GetOwner()
    {
        return new CompositeItems(new INode[] { this, new NullEntry() });
    }

    public sealed override bool IsEnabled() => false;
}
