/// <summary>
/// Key whose equality and hash use only Primary, compared as object references, so keys sharing the
/// same Primary object are equal even when Secondary or IsFlagged differ. The other two fields ride
/// along as data.
/// </summary>
internal readonly struct ModelKey
{
    public readonly LinkedNode Primary;
    public readonly PolyType Secondary;
    public readonly bool IsFlagged;

    public ModelKey(LinkedNode primary, PolyType secondary, bool isFlagged = false)
    {
        Primary = primary;
        Secondary = secondary;
        IsFlagged = isFlagged;
    }

    public static bool operator ==(ModelKey left, ModelKey right)
    {
        return (object)left.Primary == (object)right.Primary;
    }

    public static bool operator !=(ModelKey left, ModelKey right)
    {
        return !(left == right);
    }

    public override bool Equals(object? obj)
    {
        if (obj is ModelKey other)
        {
            return this == other;
        }

        return false;
    }

    public override int GetHashCode()
    {
        return Primary.GetHashCode();
    }
}
