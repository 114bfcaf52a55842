/*
 * Wraps the given HttpClient at the options' endpoint URL and keeps an Authenticator built from
 * those options.
 */
using System.Net.Http;

internal sealed class ProjectApiClient : ApiClientBase {
  private readonly Authenticator _authenticator;

  public ProjectApiClient(HttpClient client, ServiceClientOptions options) : base(options.GetEndpointUrl(), client) {
    _authenticator = new Authenticator(options);
  }
}
