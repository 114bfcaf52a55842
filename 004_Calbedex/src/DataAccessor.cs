/// <summary>
/// Holds one project data source given at construction and exposes it and its project id.
/// </summary>
internal sealed class DataAccessor
{
    private readonly IProjectDataSource _store;

    public DataAccessor(IProjectDataSource store)
    {
        _store = store;
    }

    public IProjectDataSource GetStore()
    {
        return _store;
    }

    public string GetStoreId()
    {
        return _store.GetProjectId();
    }
}
