/*
 * Pairs a named list of upload sessions with an optional source setup. GetItemModels gathers each
 * item's session and then the source's session. ProcessAll syncs drawing ids on the source first,
 * then on every item.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemBundle
{
    private readonly string name;
    private readonly DocumentSetup source;
    private readonly List<DrawingUploadSession> items;

    public ItemBundle(string id, DocumentSetup group, List<DrawingUploadSession> list)
    {
        name = id;
        source = group;
        items = list;
    }

    public string GetName() => name;

    public DocumentSetup GetSource() => source;

    public List<DrawingUploadSession> GetItems() => items;

    public List<CacheFileLoader> GetItemModels()
    {
        var x = GetItems();
        // A null item list gives an empty list, so the source session can still be appended.
        var result = x?.Select(w => w.GetSession())?.ToList() ?? new List<CacheFileLoader>();
        var group = GetSource()?.GetSession();
        if (group != null)
        {
            result.Add(GetSource().GetSession());
        }
        return result;
    }

    public void ProcessAll()
    {
        GetSource()?.SyncDrawingId();
        GetItems().ForEach(w => w.SyncDrawingId());
    }
}
