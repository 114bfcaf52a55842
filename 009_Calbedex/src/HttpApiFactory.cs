/*
 * Builds typed API clients over HttpClient instances cached in a static dictionary, so every
 * factory instance shares them. The constructor rejects a null config and validates it before use.
 * Each client method reads the configured timeout, gets a cached client for the endpoint and wraps
 * it together with the config.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Http;

internal sealed class HttpApiFactory : IClientFactory
{
    private readonly ClientOptions _appConfig;
    public HttpApiFactory(ClientOptions appConfig)
    {
        _appConfig = appConfig ?? throw new ConfigurationException2("appConfig passed was null!");

        _appConfig.Validate();
    }

    /// <summary>
    /// Lock object held only while a new HttpClient is configured.
    /// </summary>
    static object key = new();
    static ConcurrentDictionary<FileEntry3, HttpClient> _clients =
        [];
    public IItemResourceClient CreateFourthClient(AuthenticationScheme endpoint)
    {
        var client = GetHttpClient(endpoint, _appConfig.GetTimeout());
        return new ApiClient3(client, _appConfig);
    }

    public IDataClient CreateFirstClient(AuthenticationScheme endpoint)
    {
        var client = GetHttpClient(endpoint, _appConfig.GetTimeout());
        return new RecordApiClient(client, _appConfig);
    }

    public IListClient CreateThirdClient(AuthenticationScheme endpoint)
    {
        var client = GetHttpClient(endpoint, _appConfig.GetTimeout());
        return new RemoteClient(client, _appConfig);
    }

    public IDocumentService CreateSecondClient(AuthenticationScheme endpoint)
    {
        var client = GetHttpClient(endpoint, _appConfig.GetTimeout());
        return new ApiClient7(client, _appConfig);
    }

    public IEntityClient CreateFifthClient(AuthenticationScheme endpoint)
    {
        var client = GetHttpClient(endpoint, _appConfig.GetTimeout());
        return new PluginFileClient(client, _appConfig);
    }

    /// <summary>
    /// The cache key combines base URL, the endpoint's credential and the endpoint itself; timeout
    /// is not part of it, so a cached client keeps the timeout it was created with.
    /// </summary>
    private HttpClient GetHttpClient(AuthenticationScheme endpoint, TimeSpan timeout)
    {
        FileEntry3 key1 = default;
        key1.SetTitle(_appConfig.GetBaseUrl());
        key1.SetDescription(_appConfig.GetCredentials()[endpoint]);
        key1.SetOwner(endpoint);
        if (!_clients.ContainsKey(key1))
        {
            _clients[key1] = CreateHttpClient(endpoint, timeout);
        }
        return _clients[key1];
    }

    /// <summary>
    /// The new client carries the configured headers plus a token header named for the endpoint and
    /// holding its credential.
    /// </summary>
    private HttpClient CreateHttpClient(AuthenticationScheme endpoint, TimeSpan timeout)
    {
        lock (key)
        {
            if (_appConfig.GetCredentials().ContainsKey(endpoint) == false)
                throw new ConfigurationException2($"The Key {endpoint} does not exist in _endpoints")
                ;
            HttpClient client = new HttpClient();
            HttpHeaderExtensions.AddHeaders(client, _appConfig.GetHeaders());
            client.DefaultRequestHeaders.Add(HttpHeaderExtensions.TokenName(endpoint), _appConfig.GetCredentials()[endpoint]);

            client.Timeout = timeout;
            return client;
        }
    }
}
