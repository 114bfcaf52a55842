/*
 * Builds a PaymentAgreementClient on a supplied HttpClient, using the base URL from ClientOptions
 * and a RetryPolicy made from the same options.
 */
using System.Net.Http;

using Calbedex.ShardDiscoveryService;

internal sealed class PaymentAgreementServiceClient : PaymentAgreementClient
{
	private readonly RetryPolicy retryPolicy;

	public PaymentAgreementServiceClient(HttpClient httpClient, ClientOptions options)
		: base(options.GetBaseUrl(), httpClient)
	{
		retryPolicy = new RetryPolicy(options);
	}
}
