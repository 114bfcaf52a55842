/*
 * Small helpers for upload property lists and ids. They merge properties by master ID, treat an id
 * as present only when it is positive, and turn identifiers into prefixed key strings and back.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class CollectionExtensions2
{
    public static void AddOrMerge(this List<PluginWeb_Property> properties, PluginWeb_Property prop)
    {
        // Only the first property with the same master ID is updated in place, with values copied
        // from prop into it. prop itself is then dropped, so the list never gains a duplicate ID.
        var existing = properties.Find((o) => o.PropertyDefinitionMasterID == prop.PropertyDefinitionMasterID);
        if (existing != null)
        {
            PluginWeb_Property.CopySharedValues(prop, existing);
            return;
        }
        properties.Add(prop);
    }

    public static bool HasValue(this BoxProperty box)
    {
        return box.GetId() > 0L;
    }

    public static bool HasValue<T>(this T referencish)
        where T : IHasSiteUserId
    {
        return referencish.GetSiteUserId() > 0L;
    }

    public static bool HasValue(this PluginWeb_Property p)
    {
        return p.PropertyDefinitionMasterID > 0;
    }

    public static string ToKeyString(Identifier2 id)
    {
        return StringTable.Get(1874077830) + id.ToString();
    }

    public static Identifier2 ParseKey(string idFormatted)
    {
        Identifier2 id;

        // Replace strips every occurrence of the prefix, not only a leading one. A failed parse is
        // logged and returns -1, which the positive-id rule used elsewhere here would treat as
        // absent.
        if (!Identifier2.TryParse(idFormatted.Replace(StringTable.Get(1874077830), string.Empty), out id))
        {
            FileLogger.Debug(StringTable.Get(1874077885) + idFormatted + StringTable.Get(1874126565), null);
            return (Identifier2)(-1L);
        }

        return id;
    }
}
