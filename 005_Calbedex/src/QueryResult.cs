/// <summary>
/// What a query gives back in place of throwing. Its callers (IQuerySet, IResultSource,
/// IValueSources, IProjectDirectory) only pass it on, so it holds no members of its own.
/// </summary>
public sealed class QueryResult
{
}
