/*
 * A NodeBase leaf whose display name is a fixed table string, which is also its only name; it is
 * its own identity and never empty.
 */
using System.Collections.Generic;

internal sealed class NamedOperand : NodeBase
{
    public sealed override string GetDisplayName()
    {
        return StringTable.qlt(-1170464419);
    }

    public sealed override IReadOnlyList<string> GetNames()
    {
        List<string> names = new List<string>();
        names.Add(GetDisplayName());
        return names;
    }

    public sealed override IIdentifier GetIdentity()
    {
        return this;
    }

    public sealed override IIdentifier CreateCompound()
    {
        // The compound holds this node first and a fresh EmptyResultProvider second.
        IIdentifier[] parts = new IIdentifier[2];
        parts[0] = this;
        parts[1] = new EmptyResultProvider();
        return new bkz(parts);
    }

    public sealed override bool IsEmpty()
    {
        return false;
    }
}
