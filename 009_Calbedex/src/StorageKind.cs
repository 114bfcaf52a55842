/// <summary>
/// How many values a store holds.
/// </summary>
public enum StorageKind
{
    Empty,
    Single,
    Multiple
}
