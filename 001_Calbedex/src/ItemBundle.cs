/*
 * Bundles a name, a source command and a list of exporters, all fixed in the constructor.
 * GetConvertedItems turns each item into an importer and appends the source's importer when it
 * yields one. ReleaseItems publishes the source's mapping before refreshing each item's source
 * path. DictionaryExtensions adds a get-or-add lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemBundle
{
    private readonly string m_Name;

    private readonly RoomLevelMappingCommand m_Source;

    private readonly List<ProjectExporter3> m_Items;

    public ItemBundle(string name, RoomLevelMappingCommand source, List<ProjectExporter3> items)
    {
        m_Name = name;
        m_Source = source;
        m_Items = items;
    }

    public string GetName()
    {
        return m_Name;
    }

    public RoomLevelMappingCommand GetSource()
    {
        return m_Source;
    }

    public List<ProjectExporter3> GetItems()
    {
        return m_Items;
    }

    public List<ModelImporter> GetConvertedItems()
    {
        // A null item list makes this null, so the next step substitutes an empty list. For
        // example, two items give two importers, with the source's importer added last.
        List<ModelImporter> result = GetItems()?.Select(item => item.CreateImporter()).ToList();
        if (result == null)
        {
            result = new List<ModelImporter>();
        }

        if (GetSource()?.CreateImporter() != null)
        {
            result.Add(GetSource().CreateImporter());
        }
        return result;
    }

    public void ReleaseItems()
    {
        GetSource()?.PublishMapping();
        GetItems().ForEach(item => item.RefreshSourcePath());
    }
}

internal static class DictionaryExtensions
{
    public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> valueFactory)
    {
        if (dictionary == null)
        {
            throw new ArgumentNullException(StringResolver.Resolve(539509515));
        }
        if (valueFactory == null)
        {
            throw new ArgumentNullException(StringResolver.Resolve(539509504));
        }

        // The factory runs only for an absent key. An existing value is returned unchanged without
        // calling it.
        if (!dictionary.TryGetValue(key, out TValue value))
        {
            value = valueFactory(key);
            dictionary.Add(key, value);
        }
        return value;
    }
}
