/*
 * Extension helpers for in-memory sequences and queryables: wrapping one value as a sequence or
 * collection, key-based semi-joins and anti-joins, splitting into fixed-size chunks, paging a
 * queryable with Skip/Take, and set-based filtering. The join helpers refuse IQueryable input,
 * while the paging helpers issue a separate Skip/Take query for each page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class QueryExtensions
{
    /// <summary>
    /// Uses an iterator, so the value is yielded only when the result is enumerated.
    /// </summary>
    public static IEnumerable<T> AsSingleEnumerable<T>(this T a)
    {
        yield return a;
    }

    public static T[] WrapInArray<T>(this T e) => new T[] { e };

    public static List<T> WrapInList<T>(this T e)
    {
        var myList = new List<T>();

        myList.Add(e);

        return myList;
    }

    public static IEnumerable<TOuter> InnerJoin<TOuter, TInner, TKey>(
        this IEnumerable<TOuter> e, IEnumerable<TInner> innerEnumerable,
        Func<TOuter, TKey> outerKeyGetter, Func<TInner, TKey> innerKeyGetter)
    {
        // The check fires if either side is IQueryable, so the join always runs in memory.
        if (e is IQueryable || innerEnumerable is IQueryable)
        {
            throw new ArgumentException("LeftJoin is not suitable for SQL! Use a work around instead: " +
                                        "'left = left.GroupJost(right).SelectMany(result => result.right.DefaultIfEmpty(new {}), " +
                                        "(x, y) => x.left)'.");
        }

        // GroupJoin pairs each outer element with all inner elements sharing its key. Filtering on
        // Any() then returns each matched outer element once, in outer order. For example, outer
        // keys 1,2 with inner keys 1,1 yield only the outer 1, once.
        var grouped = e.GroupJoin(innerEnumerable, outerKeyGetter, innerKeyGetter, (left, rightEnumerable) => (left, rightEnumerable));
        var filtered = grouped.Where(result => result.rightEnumerable.Any());
        return filtered.Select(result => result.left);
    }

    public static IEnumerable<TOuter> AntiJoin<TOuter, TInner, TKey>(
        this IEnumerable<TOuter> e, IEnumerable<TInner> innerEnumerable,
        Func<TOuter, TKey> outerKeyGetter, Func<TInner, TKey> innerKeyGetter)
    {
        if (e is IQueryable || innerEnumerable is IQueryable)
        {
            throw new ArgumentException("LeftJoin is not suitable for SQL! Use a work around instead: " +
                                        "'left = left.GroupJost(right).SelectMany(result => result.right.DefaultIfEmpty(new {}), " +
                                        "(x, y) => x.left)'.");
        }

        var grouped = e.GroupJoin(innerEnumerable, outerKeyGetter, innerKeyGetter, (left, rightEnumerable) => (left, rightEnumerable));
        // This is the inverse filter: only outer elements with no inner key match are kept.
        var filtered = grouped.Where(result => !result.rightEnumerable.Any());
        return filtered.Select(result => result.left);
    }

    public static IEnumerable<IReadOnlyList<TSource>> Batch<TSource>(this IEnumerable<TSource> e, int size)
    {
        List<TSource>? list = null;
        foreach (var item in e)
        {
            // The list is created lazily and replaced after each yield. This means no empty batch
            // is produced and batches already handed out are never mutated. For example, 5 items
            // with size 2 give batches of 2, 2 and 1. With size 0 the count never equals size, so
            // everything comes back as one batch.
            list ??= new List<TSource>(size);
            list.Add(item);
            if (list.Count == size)
            {
                yield return list;
                list = null;
            }
        }
        if (list != null && list.Count > 0)
            yield return list;
    }

    public static IEnumerable<IQueryable<TSource>> BatchQuery<TSource>(this IQueryable<TSource> e, int size)
    {
        // Only an expression whose type is exactly IOrderedQueryable passes, so ordering must be
        // the last call. This keeps Skip/Take pages stable.
        if (e.Expression.Type != typeof(IOrderedQueryable<TSource>))
        {
            throw new ArgumentException("When batching a queryable, it must be ordered before batching!");
        }

        for (var count = 0; ; count++)
        {
            var element = e.Skip(count * size).Take(size);

            yield return element;

            // Count() runs another query on the page after it is yielded. With 4 rows and size 2,
            // the pages returned have 2, 2 and 0 rows.
            if (element.Count() < size)
            {
                break;
            }
        }
    }

    public static IEnumerable<TOuter> ExceptBySelector<TOuter, TInner>(this IEnumerable<TOuter> e, HashSet<TInner> o,
        Func<TOuter, TInner> func)
        => e.Where(i => !o.Contains(func(i)));

    public static IEnumerable<T> ExceptSet<T>(this IEnumerable<T> e, HashSet<T> o)
        => e.Where(i => !o.Contains(i));

    public static HashSet<T> WrapInHashSet<T>(this T e) => new() { e };

    /// <summary>
    /// The source is fully materialized with ToList before the set is built.
    /// </summary>
    public static HashSet<T> ToHashSet<T>(this IEnumerable<T> e) => new HashSet<T>(e.ToList());

    public static List<T> ToListPaged<T>(this IQueryable<T> e, int batchSize)
    {
        var ret = 0;
        var result = new List<T>();

        while (true)
        {
            var batch = e.Skip(ret).Take(batchSize).ToList();

            ret += batchSize;
            
            result.AddRange(batch);
            
            // Stops on an empty or short page. An exact multiple of batchSize costs one extra
            // empty query, and batchSize 0 returns an empty list.
            if (!batch.Any())
            {
                break;
            }

            if (batch.Count < batchSize)
            {
                break;
            }
        }

        return result;
    }

    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> e, Func<TSource, TKey> keySelector)
    {
        var seen = new HashSet<TKey>();
        foreach (var item in e)
        {
            // HashSet.Add returns false for a key already seen, so the first item for each key is
            // the one kept.
            if (seen.Add(keySelector(item)))
            {
                yield return item;
            }
        }
    }
}
