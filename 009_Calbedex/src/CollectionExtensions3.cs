using System;
using System.Collections;
using System.Collections.Generic;

internal static class CollectionExtensions3
{
    public static List<TResult> ToTypedList<TResult>(this IEnumerable source)
    {
        if (source == null)
        {
            // A null source throws at once rather than on first enumeration.
            throw new ArgumentNullException(StringTable.Get(1874080024), StringTable.Get(1874080013));
        }
        IEnumerator enumerator = source.GetEnumerator();
        List<TResult> result = new List<TResult>();
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            // Elements that are not TResult are dropped without error. A null element fails the
            // 'is' test, so nulls never reach the result.
            if (current is TResult)
            {
                result.Add((TResult)current);
            }
        }
        return result;
    }

    public static void AddDistinctBy<T, TKey>(List<T> target, IEnumerable<T> items, Func<T, TKey> keySelector)
    {
        HashSet<TKey> keys = new HashSet<TKey>();
        // Keys from items already in target are seeded first, so an incoming item that matches an
        // existing one is skipped. Within items, the first occurrence of a key wins and order is
        // kept.
        foreach (T existing in target)
        {
            keys.Add(keySelector(existing));
        }
        foreach (T item in items)
        {
            if (keys.Add(keySelector(item)))
            {
                target.Add(item);
            }
        }
    }

    public static void AddDistinctBy<T, TKey1, TKey2>(List<T> target, IEnumerable<T> items, Func<T, TKey1> firstKeySelector, Func<T, TKey2> secondKeySelector)
    {
        // The two keys are combined into a tuple, so an item is skipped only when both keys match
        // together.
        HashSet<ValueTuple<TKey1, TKey2>> keys = new HashSet<ValueTuple<TKey1, TKey2>>();
        foreach (T existing in target)
        {
            keys.Add(new ValueTuple<TKey1, TKey2>(firstKeySelector(existing), secondKeySelector(existing)));
        }
        foreach (T item in items)
        {
            if (keys.Add(new ValueTuple<TKey1, TKey2>(firstKeySelector(item), secondKeySelector(item))))
            {
                target.Add(item);
            }
        }
    }
}
