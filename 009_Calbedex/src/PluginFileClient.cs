/// <summary>
/// Passes the options' base URL and the given HttpClient to the base client, and builds a
/// RetryPolicy from those options.
/// </summary>
internal sealed class PluginFileClient : ApiClient6
{
	private readonly RetryPolicy retryPolicy;

	public PluginFileClient(System.Net.Http.HttpClient fileUploader, ClientOptions uploader)
		: base(uploader.GetBaseUrl(), fileUploader)
	{
		retryPolicy = new RetryPolicy(uploader);
	}
}
