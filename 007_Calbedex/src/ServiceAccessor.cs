/// <summary>
/// Holds the IDataProvider given at construction, exposing it and its GetName result.
/// </summary>
sealed class ServiceAccessor
{
	private readonly IDataProvider dataProvider;

	public ServiceAccessor(IDataProvider dbContext)
	{
		dataProvider = dbContext;
	}

	public IDataProvider GetService() => dataProvider;

	public string ReadServiceName()
	{
		return dataProvider.GetName();
	}
}
