/*
 * Type identity used as an equality and hash key. The name and the kind returned by the
 * descriptor's CreateInstance are captured once at construction. Equality and hashing compare only
 * those two values; the owner descriptor is kept but never compared.
 */
using System;

internal sealed class TypeReference : IEquatable<TypeReference>
{
    private readonly string name;
    private readonly TypeKind kind;
    private readonly ComponentDescriptor owner;

    public TypeReference(ComponentDescriptor descriptor)
    {
        owner = descriptor;
        name = descriptor.Name;
        kind = descriptor.CreateInstance();
    }

    public string Name => name;

    public TypeKind GetScope()
    {
        return kind;
    }

    public ComponentDescriptor GetOwner()
    {
        return owner;
    }

    public bool Equals(TypeReference other)
    {
        if (Name.Equals(other.Name))
            return GetScope() == other.GetScope();
        return false;
    }

    public override bool Equals(object obj)
    {
        TypeReference other = obj as TypeReference;
        if (other == null)
        {
            return false;
        }
        return Name.Equals(other.Name) && GetScope() == other.GetScope();
    }

    public override int GetHashCode()
    {
        // Hashes the name concatenated with the kind's text, so references that are equal always
        // produce equal hash codes.
        return (Name + GetScope().ToString()).GetHashCode();
    }
}
