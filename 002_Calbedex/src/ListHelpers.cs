using System;
using System.Collections.Generic;

/// <summary>
/// List merging by key, for data gathered from several sources.
/// </summary>
internal static class ListHelpers
{
    /// <summary>
    /// Appends to target the items of source whose key target does not hold yet; items already
    /// in target stay as they are. A null list on either side leaves target unchanged.
    /// </summary>
    public static void MergeBy<T, TKey>(this List<T> target, List<T> source, Func<T, TKey> key)
    {
        if (target == null || source == null)
        {
            return;
        }

        CollectionExtensions3.AddDistinctBy(target, source, key);
    }
}
