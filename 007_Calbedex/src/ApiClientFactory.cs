/*
 * Builds typed API clients that share `HttpClient` instances cached in a static dictionary. The
 * cache key is the endpoint URL, the credential and the auth method. Each `Create...Client` method
 * takes a client from `GetHttpClient` with the configured timeout and wraps it together with the
 * same options. The constructor rejects null options and runs `Validate` before any client can be
 * created.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Http;

internal sealed class ApiClientFactory : IClientFactory
{
    private readonly ServiceClientOptions _options;

    public ApiClientFactory(ServiceClientOptions options)
    {
        _options = options ?? throw new ApiException(ResourceStringLoader.LookupString(1372536548));
        _options.Validate();
    }

    /// <summary>
    /// Serializes client construction inside `CreateHttpClient`; the cache lookup in
    /// `GetHttpClient` runs outside this lock.
    /// </summary>
    private static object _clientLock = new object();

    /// <summary>
    /// Static, so every factory instance in the process shares these clients. The timeout is not
    /// part of the key, so a cached client keeps the timeout it was created with.
    /// </summary>
    private static ConcurrentDictionary<ItemInfo, HttpClient> _clients = new ConcurrentDictionary<ItemInfo, HttpClient>();

    public IFoldersClient CreateUserClient(AuthMethod authMethod)
    {
        return new RestApiClient(GetHttpClient(authMethod, _options.GetTimeout()), _options);
    }

    public IIssuesClient CreateAccountClient(AuthMethod authMethod)
    {
        return new ItemHttpClient(GetHttpClient(authMethod, _options.GetTimeout()), _options);
    }

    public IRecordCollectionClient CreateRecordCollectionClient(AuthMethod authMethod)
    {
        return new ProjectApiClient(GetHttpClient(authMethod, _options.GetTimeout()), _options);
    }

    public ICommentsClient CreateProjectClient(AuthMethod authMethod)
    {
        return new CommentsApiClient(GetHttpClient(authMethod, _options.GetTimeout()), _options);
    }

    public IRecordClient CreateRecordClient(AuthMethod authMethod)
    {
        return new UploadApiClient(GetHttpClient(authMethod, _options.GetTimeout()), _options);
    }

    private HttpClient GetHttpClient(AuthMethod authMethod, TimeSpan timeout)
    {
        var key = default(ItemInfo);
        key.SetName(_options.GetEndpointUrl());
        key.SetDescription(_options.GetCredentials()[authMethod]);
        key.SetOwner(authMethod);
        // Builds a client only on a cache miss; later calls with the same endpoint, credential and
        // method return the same instance.
        if (!_clients.ContainsKey(key))
        {
            _clients[key] = CreateHttpClient(authMethod, timeout);
        }

        return _clients[key];
    }

    private HttpClient CreateHttpClient(AuthMethod authMethod, TimeSpan timeout)
    {
        lock (_clientLock)
        {
            // An auth method with no configured credential is rejected with an `ApiException`
            // rather than producing an unauthenticated client.
            if (!_options.GetCredentials().ContainsKey(authMethod))
            {
                throw new ApiException(string.Format(ResourceStringLoader.LookupString(1372536504), authMethod));
            }

            var client = new HttpClient();
            HttpClientExtensions.AddHeaders(client, _options.GetHeaders());
            // The header name is the scheme for the method and its value is the raw credential,
            // added after the shared option headers.
            client.DefaultRequestHeaders.Add(HttpClientExtensions.GetAuthScheme(authMethod), _options.GetCredentials()[authMethod]);
            client.Timeout = timeout;
            return client;
        }
    }
}
