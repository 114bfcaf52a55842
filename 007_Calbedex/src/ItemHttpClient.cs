/*
 * Service client on HttpServiceBase that takes its endpoint URL from the options and builds an
 * Authenticator from the same options.
 */
using System.Net.Http;

#nullable disable

internal sealed class ItemHttpClient : HttpServiceBase
{
  private readonly Authenticator _authenticator;

  public ItemHttpClient(HttpClient client, ServiceClientOptions apiContext)
    : base(apiContext.GetEndpointUrl(), client)
  {
    this._authenticator = new Authenticator(apiContext);
  }
}
