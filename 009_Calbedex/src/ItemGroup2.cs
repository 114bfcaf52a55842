/*
 * Pairs a named owner view with a list of dialogs. ToBugs gathers the sessions of all items and
 * then the owner's session, and FinishAll styles the owner and syncs each item's header.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemGroup2
{
    private readonly string groupName;

    private readonly ThemedView owner;

    private readonly List<ExportDialog> items;

    public ItemGroup2(string groupName, ThemedView owner, List<ExportDialog> items)
    {
        this.groupName = groupName;
        this.owner = owner;
        this.items = items;
    }
    
    public string GetGroupName()
    {
        return groupName;
    }
    
    public ThemedView GetOwner()
    {
        return owner;
    }
    
    public List<ExportDialog> GetItems()
    {
        return items;
    }
    
    public List<FileCacheEntry> ToBugs()
    {
        // A null item list yields an empty list rather than failing; the owner's session is added
        // last, and only when it exists.
        List<FileCacheEntry> list = GetItems()?.Select((ExportDialog x) => x.GetSession()).ToList<FileCacheEntry>() ?? new List<FileCacheEntry>();
        if (GetOwner()?.GetSession() != null)
        {
            list.Add(GetOwner().GetSession());
        }
        return list;
    }
    
    public void FinishAll()
    {
        GetOwner()?.ApplyStyle();
        GetItems().ForEach(delegate(ExportDialog x) { x.SyncHeader(); });
    }
}
