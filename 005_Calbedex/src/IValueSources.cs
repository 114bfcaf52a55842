/// <summary>
/// Supplies four query results: primary, secondary, tertiary and fallback values.
/// </summary>
internal interface IValueSources
{
    QueryResult GetPrimaryValues();
    QueryResult GetSecondaryValues();
    QueryResult GetTertiaryValues();
    QueryResult GetFallbackValues();
}
