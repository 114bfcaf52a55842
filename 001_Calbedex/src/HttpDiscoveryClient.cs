using System;
using System.Collections.Concurrent;
using System.Net.Http;
using Calbedex.ShardDiscoveryService;

internal sealed class HttpDiscoveryClient : IShardClientFactory
{
	private readonly ClientOptions options;

	/// <summary>
	/// One lock shared by every instance, because the client cache below is static.
	/// </summary>
	private static object syncRoot = new object();

	private static ConcurrentDictionary<ClientCacheKey, HttpClient> clients = new ConcurrentDictionary<ClientCacheKey, HttpClient>();

	public HttpDiscoveryClient(ClientOptions options)
	{
		// Null options are rejected at once, and the options' own Validate call runs before any client
		// is built.
		this.options = options ?? throw new AppException(StringResolver.Resolve(539593947));
		this.options.Validate();
	}

	public IShardClient CreateShardClient(CredentialType credentialType)
	{
		return new ShardDiscoveryClient(GetOrCreateClient(credentialType, this.options.GetTimeout()), this.options);
	}

	public IPaymentAgreementClient CreatePaymentAgreementClient(CredentialType credentialType)
	{
		return new PaymentAgreementServiceClient(GetOrCreateClient(credentialType, this.options.GetTimeout()), this.options);
	}

	public IProjectClient CreateProjectClient(CredentialType credentialType)
	{
		return new ProjectDirectory(GetOrCreateClient(credentialType, this.options.GetTimeout()), this.options);
	}

	public IObfuscatedTenderClient CreateObfuscatedTenderClient(CredentialType credentialType)
	{
		return new ShardAwareTenderClient(GetOrCreateClient(credentialType, this.options.GetTimeout()), this.options);
	}

	public ISiteRightClient CreateSiteRightClient(CredentialType credentialType)
	{
		return new SiteRightShardClient(GetOrCreateClient(credentialType, this.options.GetTimeout()), this.options);
	}

	/// <summary>
	/// Clients are shared per key of GetBaseUrl value, credential value and credential type. Reusing an
	/// HttpClient avoids opening a socket per request. The timeout is not part of the key, so the
	/// first timeout used for a key wins.
	/// </summary>
	private HttpClient GetOrCreateClient(CredentialType credentialType, TimeSpan timeout)
	{
		ClientCacheKey key = default(ClientCacheKey);
		key.SetTitle(options.GetBaseUrl());
		// The indexer throws for a credential type missing from GetCredentials, before the explicit check in
		// CreateHttpClient is reached.
		key.SetDescription(options.GetCredentials()[credentialType]);
		key.SetOwner(credentialType);
		// Check and insert are separate steps, so two threads can both create a client for the
		// same key; the last write is kept.
		if (!clients.ContainsKey(key))
		{
			clients[key] = CreateHttpClient(credentialType, timeout);
		}
		return clients[key];
	}

	private HttpClient CreateHttpClient(CredentialType credentialType, TimeSpan timeout)
	{
		lock (syncRoot)
		{
			if (!options.GetCredentials().ContainsKey(credentialType))
			{
				throw new AppException(string.Format(StringResolver.Resolve(539593767), (object)credentialType));
			}
			HttpClient httpClient = new HttpClient();
			ClientExtensions.AddDefaultHeaders(httpClient, options.GetHeaders());
			// The auth header name comes from the credential type and its value from the matching
			// GetCredentials entry.
			httpClient.DefaultRequestHeaders.Add(ClientExtensions.ToAuthName(credentialType), options.GetCredentials()[credentialType]);
			httpClient.Timeout = timeout;
			return httpClient;
		}
	}
}
