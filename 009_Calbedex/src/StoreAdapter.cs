/// <summary>
/// Thin wrapper that exposes a provider and its name.
/// </summary>
internal sealed class StoreAdapter
{
    private readonly IDataProvider _provider;

    public StoreAdapter(IDataProvider provider)
    {
        _provider = provider;
    }

    public IDataProvider GetProvider()
    {
        return _provider;
    }

    public string GetName()
    {
        return _provider.GetName();
    }
}
