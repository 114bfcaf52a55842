/// <summary>
/// Applies a filter, transform or projection to a sequence only when a flag is set, so callers can
/// build queries fluently without branching. The IQueryable overloads take expression trees, which
/// keeps each step translatable by the query provider. The IEnumerable overloads take delegates and
/// run in memory.
/// </summary>
static class QueryableExtensions
{
  public static System.Linq.IQueryable<U> ConditionalSelect<T, U>(this System.Linq.IQueryable<T> source, bool condition, System.Func<System.Linq.IQueryable<T>, System.Linq.IQueryable<U>> whenTrue, System.Func<System.Linq.IQueryable<T>, System.Linq.IQueryable<U>> whenFalse)
  {
    if ((!condition))
    {
      // A false condition selects whenFalse. Both branches must produce the same element type U.
      return whenFalse(source);
    }
    return whenTrue(source);
  }
  public static System.Linq.IQueryable<T> ConditionalTransform<T>(this System.Linq.IQueryable<T> source, bool condition, System.Func<System.Linq.IQueryable<T>, System.Linq.IQueryable<T>> transform)
  {
    if ((!condition))
    {
      return source;
    }
    return transform(source);
  }
  public static System.Linq.IQueryable<T> WhereIf<T>(this System.Linq.IQueryable<T> source, bool condition, System.Linq.Expressions.Expression<System.Func<T, bool>> predicate)
  {
    if ((!condition))
    {
      return source;
    }
    // Passing the expression to Queryable.Where keeps the predicate inside the provider's query
    // rather than evaluating it locally.
    return System.Linq.Queryable.Where<T>(source, predicate);
  }
  public static System.Linq.IQueryable<T> WhereIfElse<T>(this System.Linq.IQueryable<T> source, bool condition, System.Linq.Expressions.Expression<System.Func<T, bool>> whenTrue, System.Linq.Expressions.Expression<System.Func<T, bool>> whenFalse)
  {
    // Unlike WhereIf, this always adds a Where clause and only chooses which predicate to use.
    return System.Linq.Queryable.Where<T>(source, condition ? whenTrue : whenFalse);

  }
  public static System.Collections.Generic.IEnumerable<T> WhereIf<T>(this System.Collections.Generic.IEnumerable<T> source, bool condition, System.Func<T, bool> predicate)
  {
    if ((!condition))
    {
      return source;
    }
    return System.Linq.Enumerable.Where<T>(source, predicate);
  }
  public static System.Collections.Generic.IEnumerable<T> ConditionalTransform<T>(this System.Collections.Generic.IEnumerable<T> source, bool condition, System.Func<System.Collections.Generic.IEnumerable<T>, System.Collections.Generic.IEnumerable<T>> transform)
  {
    // Rejects a queryable passed as IEnumerable, because a delegate-based transform on it would
    // run as LINQ to Objects instead of being translated by the provider.
    if ((source is System.Linq.IQueryable))
    {
      throw new System.Exception(StringResolver.Resolve(539509621));
    }
    if ((!condition))
    {
      return source;
    }
    return transform(source);

  }
  public static System.Collections.Generic.IEnumerable<U> ConditionalSelect<T, U>(this System.Collections.Generic.IEnumerable<T> source, bool condition, System.Func<System.Collections.Generic.IEnumerable<T>, System.Collections.Generic.IEnumerable<U>> whenTrue, System.Func<System.Collections.Generic.IEnumerable<T>, System.Collections.Generic.IEnumerable<U>> whenFalse)
  {
    if ((source is System.Linq.IQueryable))
    {
      throw new System.Exception(StringResolver.Resolve(539509621));
    }
    if ((!condition))
    {
      return whenFalse(source);
    }
    return whenTrue(source);
  }
}
