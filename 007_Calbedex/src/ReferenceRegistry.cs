/*
 * Keeps two maps: page keys to strings added through AddPage, and entries keyed by the string form
 * of their entity id. GetEntry chains the two, treating a page's stored value as the entity id, so
 * both AddPage and IndexEntries must have run for a hit. Empty keys or values are logged and
 * ignored rather than thrown.
 */
using System.Collections.Generic;

internal sealed class ReferenceRegistry
{
    private readonly Dictionary<string, string> pages = new Dictionary<string, string>();
    private readonly Dictionary<string, BoxPropertyValue> entriesById = new Dictionary<string, BoxPropertyValue>();

    public void AddPage(string key, string path)
    {
        if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(path))
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372554467) + key + ResourceStringLoader.LookupString(1372554369) + path + ResourceStringLoader.LookupString(1372531557), null);
            return;
        }
        // An existing key is overwritten.
        pages[key] = path;
    }

    public void RemovePage(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372554362) + key + ResourceStringLoader.LookupString(1372531557), null);
            return;
        }
        pages.Remove(key);
    }

    public bool ContainsPath(string key, string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372554285) + key + ResourceStringLoader.LookupString(1372554369) + path + ResourceStringLoader.LookupString(1372531557), null);
            return false;
        }

        // True only when a different key maps to the same path; the key's own entry does not
        // count. The scan covers every page, so its cost grows with the page count.
        foreach (KeyValuePair<string, string> page in pages)
        {
            if (page.Value == path && page.Key != key)
            {
                return true;
            }
        }

        Logger.LogTrace(ResourceStringLoader.LookupString(1372555190) + key + ResourceStringLoader.LookupString(1372554369) + path + ResourceStringLoader.LookupString(1372531557), null);
        return false;
    }

    public void IndexEntries(IEnumerable<BoxPropertyValue> entries)
    {
        if (entries == null)
        {
            return;
        }

        foreach (BoxPropertyValue entry in entries)
        {
            if (entry == null || !entry.GetEntityId().HasValue)
            {
                continue;
            }
            // Null entries and entries without an id are skipped; an entry sharing an id
            // overwrites the earlier one.
            entriesById[entry.GetEntityId().ToString()] = entry;
        }
    }

    public BoxPropertyValue GetEntry(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return null;
        }

        string id;
        // Returns null for an empty key, for an unknown key, or for a stored value with no indexed
        // entry.
        if (!pages.TryGetValue(key, out id))
        {
            Logger.LogTrace(ResourceStringLoader.LookupString(1372555086) + key + ResourceStringLoader.LookupString(1372531557), null);
            return null;
        }

        BoxPropertyValue entry;
        if (!entriesById.TryGetValue(id, out entry))
        {
            return null;
        }
        return entry;
    }

    public bool ContainsAnyKey(List<string> keys)
    {
        if (keys == null)
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372554965), null);
            return false;
        }

        foreach (string key in keys)
        {
            // Empty keys are skipped instead of failing the whole check; the first key present
            // returns true.
            if (string.IsNullOrEmpty(key))
            {
                continue;
            }
            if (pages.ContainsKey(key))
            {
                return true;
            }
        }
        return false;
    }
}
