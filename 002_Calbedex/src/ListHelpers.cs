using System;
using System.Collections.Generic;
using System.Linq;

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

        var known = new HashSet<TKey>(target.Select(key));
        foreach (T item in source)
        {
            if (known.Add(key(item)))
            {
                target.Add(item);
            }
        }
    }
}
