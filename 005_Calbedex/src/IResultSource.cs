/// <summary>
/// Returns one QueryResult set through a single parameterless getter.
/// </summary>
internal interface IResultSource
{
    QueryResult GetResultSet();
}
