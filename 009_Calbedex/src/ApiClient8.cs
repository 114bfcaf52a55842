using System.Net.Http;

/// <summary>
/// Client of the document service, at a base URL over a shared HTTP client.
/// </summary>
internal class ApiClient8 : IDocumentService
{
    private readonly string _baseUrl;
    private readonly HttpClient _httpClient;

    public ApiClient8(string baseUrl, HttpClient httpClient)
    {
        _baseUrl = baseUrl;
        _httpClient = httpClient;
    }
}
