/// <summary>
/// Item record with ItemNode children, a ParentRef, and locked, hidden, read-only and deleted
/// flags.
/// </summary>
internal sealed class ItemRecord
{
    public string Name;
    public List<ItemNode> Children;
    public bool IsLocked;
    public bool IsHidden;
    public ParentRef Parent;
    public string Description;
    public bool IsReadOnly;
    public bool IsDeleted;
}
