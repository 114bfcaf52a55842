/*
 * Extension methods that add a query step only when a flag holds, so a LINQ chain can be built
 * without splitting it around if statements. The IQueryable overloads take expression trees, so
 * the query provider can still translate the predicates. The IEnumerable overloads take plain
 * delegates and filter in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

internal static class ConditionalQueryExtensions
{
    public static IQueryable<U> ApplyIf<T, U>(this IQueryable<T> query, bool condition, Func<IQueryable<T>, IQueryable<U>> ifTrue, Func<IQueryable<T>, IQueryable<U>> ifFalse)
    {
        if (condition)
            return ifTrue(query);
        else
            return ifFalse(query);
    }

    public static IQueryable<T> ApplyIf<T>(this IQueryable<T> query, bool condition, Func<IQueryable<T>, IQueryable<T>> ifTrueChain)
    {
        if (condition)
            return ifTrueChain(query);
        else
            return query;
    }

    public static IQueryable<T> WhereIf<T>(this IQueryable<T> query, bool condition, Expression<Func<T, bool>> predicate)
    {
        if (condition)
            return query.Where(predicate);
        else
            return query;
    }

    /// <summary>
    /// Unlike the other WhereIf overloads, this one always filters. It applies predicate1 when
    /// condition1 is true and predicate2 otherwise, so the input never comes back unfiltered.
    /// </summary>
    public static IQueryable<T> WhereIf<T>(this IQueryable<T> query, bool condition1, Expression<Func<T, bool>> predicate1, Expression<Func<T, bool>> predicate2)
    {
        return (condition1 ? query.Where(predicate1) : query.Where(predicate2));
    }

    public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> query, bool condition, Func<T, bool> predicate)
    {
        if (condition)
            return query.Where(predicate);
        else
            return query;
    }

    public static IEnumerable<T> ApplyIf<T>(this IEnumerable<T> query, bool condition, Func<IEnumerable<T>, IEnumerable<T>> ifTrueChain)
    {
        // Rejects sequences that are really IQueryable, so a provider-backed query is not silently
        // turned into in-memory work by this overload. The two-branch overload below makes the
        // same check.
        if (query is IQueryable)
            throw new Exception(ResourceStringLoader.LookupString(1372515238));

        if (condition)
            return ifTrueChain(query);
        else
            return query;
    }

    public static IEnumerable<U> ApplyIf<T, U>(this IEnumerable<T> query, bool condition, Func<IEnumerable<T>, IEnumerable<U>> ifTrue, Func<IEnumerable<T>, IEnumerable<U>> ifFalse)
    {
        if (query is IQueryable)
            throw new Exception(ResourceStringLoader.LookupString(1372515238));

        if (condition)
            return ifTrue(query);
        else
            return ifFalse(query);
    }
}
