/// <summary>
/// An entity with a fixed key and no tags (a new empty list on each call) that always reports
/// itself invalid. Normalize returns the instance itself, and MakeNullable pairs it with an
/// EmptyRule in a two-element CompositeNode2.
/// </summary>
internal sealed class PlaceholderPlugin : EquatableEntity
{
    public sealed override string GetKey()
    {
        return "PowerBIOffline";
    }

    public sealed override System.Collections.Generic.IReadOnlyList<string> GetTags()
    {
        return new System.Collections.Generic.List<string>();
    }

    public sealed override IValueKey Normalize()
    {
        return this;
    }

    public sealed override IValueKey MakeNullable()
    {
        var commands = new IValueKey[2]
        {
            this,
            new EmptyRule()
        };
        return new CompositeNode2(commands);
    }

    public sealed override bool IsValid()
    {
        return false;
    }
}
