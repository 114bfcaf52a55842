/// <summary>
/// Wraps an upload data provider; the endpoint it returns is the provider's project id.
/// </summary>
internal sealed class RemoteQueryService
{
    private readonly IUploadDataProvider _dataProvider;

    public RemoteQueryService(IUploadDataProvider dataProvider)
    {
        _dataProvider = dataProvider;
    }

    public IUploadDataProvider GetClient()
    {
        return _dataProvider;
    }

    public string GetEndpoint()
    {
        return _dataProvider.GetProjectId();
    }
}
