using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Extension methods for conditional IQueryable/IEnumerable operations.
/// </summary>
internal static class ConditionalQueryExtensions
{
    /// <summary>
    /// Applies one of two transformations to an IQueryable depending on a flag.
    /// </summary>
    /// <typeparam name="T">Source type</typeparam>
    /// <typeparam name="U">Projection type</typeparam>
    /// <param name="query">The IQueryable to transform</param>
    /// <param name="isProjection">Whether this is a projection operation</param>
    /// <param name="projection">The projection to apply if isProjection is true</param>
    /// <param name="onComplete">The transformation to apply if isProjection is false</param>
    /// <returns>The transformed IQueryable</returns>
    public static IQueryable<U> ApplyIf<T, U>(
        this IQueryable<T> query,
        bool isProjection,
        Func<IQueryable<T>, IQueryable<U>> projection,
        Func<IQueryable<T>, IQueryable<U>> onComplete)
    {
        // Exactly one of the two delegates is invoked, so the other may be null; the result type
        // is U either way.
        return isProjection ? projection(query) : onComplete(query);
    }

    /// <summary>
    /// Applies the transformation only if isProjection is true.
    /// </summary>
    public static IQueryable<T> ApplyIf<T>(
        this IQueryable<T> query,
        bool isProjection,
        Func<IQueryable<T>, IQueryable<T>> projection)
    {
        // When the flag is false the original query is returned unchanged, not a copy.
        return isProjection ? projection(query) : query;
    }

    /// <summary>
    /// Applies a WHERE clause only if the condition is true.
    /// </summary>
    public static IQueryable<T> WhereIf<T>(
        this IQueryable<T> query,
        bool condition,
        System.Linq.Expressions.Expression<Func<T, bool>> predicate)
    {
        // Only the expression is composed here; nothing is evaluated until the query is
        // enumerated.
        return condition ? query.Where(predicate) : query;
    }

    /// <summary>
    /// Applies a WHERE clause with the predicate if the condition is true, otherwise with the fallback.
    /// </summary>
    public static IQueryable<T> WhereIf<T>(
        this IQueryable<T> query,
        bool condition,
        System.Linq.Expressions.Expression<Func<T, bool>> predicate,
        System.Linq.Expressions.Expression<Func<T, bool>> onFallback)
    {
        // Unlike the two-argument overload, a Where clause is always added, so a null fallback
        // fails even when unused.
        var finalPredicate = condition ? predicate : onFallback;
        return query.Where(finalPredicate);
    }

    /// <summary>
    /// Applies a WHERE clause to an IEnumerable only if the condition is true.
    /// </summary>
    public static IEnumerable<T> WhereIf<T>(
        this IEnumerable<T> query,
        bool condition,
        Func<T, bool> predicate)
    {
        // Uses a delegate rather than an expression, so filtering runs in memory on whatever the
        // sequence yields.
        return condition ? query.Where(predicate) : query;
    }

    /// <summary>
    /// Applies a conditional operation to an IEnumerable; an IQueryable source is rejected.
    /// </summary>
    public static IEnumerable<T> ApplyIf<T>(
        this IEnumerable<T> query,
        bool condition,
        Func<IEnumerable<T>, IEnumerable<T>> operation)
    {
        // An IQueryable also implements IEnumerable and would otherwise bind here, running the
        // operation in memory instead of in the provider.
        if (query is IQueryable)
        {
            throw new Exception(StringTable.kjf(1874140685));
        }

        // The operation is called only when the condition holds; otherwise the sequence is
        // returned unchanged.
        return condition ? operation(query) : query;
    }

    /// <summary>
    /// Conditional operation for IEnumerable where either branch changes the type.
    /// </summary>
    public static IEnumerable<U> ApplyIf<T, U>(
        this IEnumerable<T> query,
        bool condition,
        Func<IEnumerable<T>, IEnumerable<U>> operation,
        Func<IEnumerable<T>, IEnumerable<U>> fallback)
    {
        // Same guard as the single-type overload, applied before either branch runs.
        if (query is IQueryable)
        {
            throw new Exception(StringTable.kjf(1874140685));
        }

        // Exactly one branch is called, so the unused delegate may be null.
        return condition ? operation(query) : fallback(query);
    }
}
