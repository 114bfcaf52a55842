/*
 * Wraps an IPathKey as an EquatableRecord. The inner key's text is decorated with fixed strings,
 * and its parts are passed through unchanged.
 */
#region Namespaces

using System.Collections.Generic;

#endregion

internal sealed class ItemWrapper : EquatableRecord
{
    public readonly IPathKey Inner;

    public ItemWrapper(IPathKey inner)
    {
        Inner = inner;
    }

    public sealed override string GetKey()
    {
        // A composite inner key gets text on both sides of its key, while any other key only gets
        // a suffix.
        CompositeType composite = Inner as CompositeType;
        if (composite != null)
        {
            return StringResolver.Resolve(539618521) + composite.GetKey() + StringResolver.Resolve(539500639);
        }
        return Inner.GetKey() + StringResolver.Resolve(539500629);
    }

    public sealed override IReadOnlyList<string> GetParts()
    {
        // The parts come from the inner key as they are, without the decoration GetKey adds.
        IReadOnlyList<string> result = Inner.GetParts();
        return result;
    }
}
