using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The parameters of one public constructor of a service, as the code writers list them. Two
/// signatures are equal when they take the same parameters: same names and types, in order.
/// </summary>
internal sealed class ConstructorSignature : IEquatable<ConstructorSignature>
{
    public readonly List<ItemInfo> Items;

    public ConstructorSignature(List<ItemInfo> items)
    {
        Items = items;
    }

    public bool Equals(ConstructorSignature other)
    {
        if (other == null)
        {
            return false;
        }
        return Items.Select(Key).SequenceEqual(other.Items.Select(Key));
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ConstructorSignature);
    }

    public override int GetHashCode()
    {
        return Items.Count;
    }

    private static Tuple<string, Type> Key(ItemInfo item)
    {
        return Tuple.Create(item.Label, item.Source?.GetSourceType());
    }
}
