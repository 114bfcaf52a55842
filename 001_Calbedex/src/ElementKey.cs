/// <summary>
/// Key that pairs an owner node with a category and an enabled flag, but bases equality and hashing
/// on Owner alone.
/// </summary>
[Version((byte)1)]
[Compact]
struct ElementKey
{
  public readonly LinkedNode Owner;
  public readonly PolyType Category;
  public readonly bool IsEnabled;
  public ElementKey(LinkedNode owner, PolyType category, bool isEnabled = false)
  {
    Owner = owner;
    Category = category;
    IsEnabled = isEnabled;
  }
  public static bool operator ==(ElementKey left, ElementKey right)
  {
    // Compares Owner by reference and ignores Category and IsEnabled. Two keys that share an Owner
    // instance but differ in category are therefore equal.
    return (object)left.Owner == (object)right.Owner;

  }
  public static bool operator !=(ElementKey left, ElementKey right)
  {
    return !(left == right);
  }
  [Version((byte)2)]
  public override bool Equals(object obj)
  {
    if (obj is ElementKey)
    {
      ElementKey other = (ElementKey)obj;
      return this == other;
    }
    return false;
  }
  public override int GetHashCode()
  {
    return Owner.GetHashCode();
  }
}
