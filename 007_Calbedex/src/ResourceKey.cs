/// <summary>
/// Key holding a chain node, a plane scope and a read-only flag. Equality and hashing use only
/// Handle: two keys are equal when they hold the very same node instance, whatever their Scope or
/// IsReadOnly. Equals returns false for anything that is not a ResourceKey.
/// </summary>
[Version(1)]
[Frozen]
internal struct ResourceKey
{
    public readonly ChainNode Handle;
    public readonly Plane2 Scope;
    public readonly bool IsReadOnly;

    public ResourceKey(ChainNode handle, Plane2 scope, bool isReadOnly = false)
    {
        Handle = handle;
        Scope = scope;
        IsReadOnly = isReadOnly;
    }

    public static bool operator ==(ResourceKey left, ResourceKey right)
    {
        return object.ReferenceEquals(left.Handle, right.Handle);
    }

    public static bool operator !=(ResourceKey left, ResourceKey right)
    {
        return !(left == right);
    }

    [Version(2)]
    public override bool Equals(object obj)
    {
        if (obj is ResourceKey other)
        {
            return this == other;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return Handle.GetHashCode();
    }
}
