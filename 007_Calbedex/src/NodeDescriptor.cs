/*
 * Entity whose key comes from a resource lookup. It has no tags, normalizes to itself, is never
 * valid, and becomes nullable by pairing with an EmptyRule in a CompositeNode2.
 */
using System.Collections.Generic;

internal sealed class NodeDescriptor : EquatableEntity
{
    public override string GetKey()
    {
        return ResourceStringLoader.LookupString(1372490597);
    }

    public override IReadOnlyList<string> GetTags()
    {
        return new List<string>();
    }

    public override IValueKey Normalize()
    {
        return this;
    }

    public override IValueKey MakeNullable()
    {
        return new CompositeNode2(new IValueKey[2]
        {
            this,
            new EmptyRule()
        });
    }

    public override bool IsValid()
    {
        return false;
    }
}
