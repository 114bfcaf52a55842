/// <summary>
/// Exposes three query results, primary, secondary and tertiary, through separate getters.
/// </summary>
internal interface IQuerySet
{
    QueryResult GetPrimaryQuery();
    QueryResult GetSecondaryQuery();
    QueryResult GetTertiaryQuery();
}
