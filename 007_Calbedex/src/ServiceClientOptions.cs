/*
 * Holds settings for a service client and checks them. Create builds an instance from raw
 * arguments, filling in a credential map, a no-op logger and a default timeout. Validate then
 * checks the endpoint, credentials, retry count and concurrency, and Fail logs and throws on the
 * first problem found. AddEnvironmentHeaders adds the machine and user name to a header map.
 */
using System;
using System.Collections.Generic;

internal sealed class ServiceClientOptions
{
    private string _endpointUrl;

    private Dictionary<AuthMethod, string> _credentials;

    private TimeSpan _timeout;

    private int _maxConcurrency;

    private int _retryCount;

    private Dictionary<string, string> _headers;

    private Action<string, Exception> _errorLogger;

    public string GetEndpointUrl() => _endpointUrl;

    public void SetEndpointUrl(string value) => _endpointUrl = value;

    public Dictionary<AuthMethod, string> GetCredentials() => _credentials;

    public void SetCredentials(Dictionary<AuthMethod, string> value) => _credentials = value;

    public TimeSpan GetTimeout() => _timeout;

    public void SetTimeout(TimeSpan value) => _timeout = value;

    public int GetMaxConcurrency() => _maxConcurrency;

    public void SetMaxConcurrency(int value) => _maxConcurrency = value;

    public int GetRetryCount() => _retryCount;

    public void SetRetryCount(int value) => _retryCount = value;

    public Dictionary<string, string> GetHeaders() => _headers;

    public void SetHeaders(Dictionary<string, string> value) => _headers = value;

    public Action<string, Exception> GetErrorLogger() => _errorLogger;

    public void SetErrorLogger(Action<string, Exception> value) => _errorLogger = value;

    public static ServiceClientOptions Create(string endpointUrl, string idToken, string serviceToken, Action<string, Exception> errorLogger, Dictionary<string, string> headers, TimeSpan timeout, int maxConcurrency, int retryCount)
    {
        var credentials = new Dictionary<AuthMethod, string>();
        // Empty or null tokens are left out rather than stored. With both missing the map is
        // empty, and Validate's per-credential check has nothing to reject.
        if (!string.IsNullOrEmpty(idToken))
        {
            credentials[AuthMethod.NordeBexAuth] = idToken;
        }
        if (!string.IsNullOrEmpty(serviceToken))
        {
            credentials[AuthMethod.ServiceToken] = serviceToken;
        }

        var options = new ServiceClientOptions();
        options.SetEndpointUrl(endpointUrl);
        options.SetCredentials(credentials);
        options.SetHeaders(headers);
        // A null logger becomes a no-op here, but an instance built through the setters can still
        // hold null, which Fail allows for.
        options.SetErrorLogger(errorLogger ?? ((message, exception) => { }));
        // A zero timeout, which is the default, becomes 30 seconds: TimeSpan.Zero gives 30 s,
        // while 5 s is kept.
        options.SetTimeout(timeout == default(TimeSpan) ? TimeSpan.FromSeconds(30d) : timeout);
        // Retry count and concurrency are stored unchecked here. Validate rejects a retry count
        // below 0 and a concurrency of 0 or less, so retries -1 or concurrency 0 fail, while
        // retries 0 with concurrency 1 pass.
        options.SetRetryCount(retryCount);
        options.SetMaxConcurrency(maxConcurrency);
        return options;
    }

    public void Validate()
    {
        if (string.IsNullOrEmpty(GetEndpointUrl()))
        {
            Fail(ResourceStringLoader.LookupString(1372535898));
        }
        if (GetCredentials() == null)
        {
            // Fail throws, so a null map never reaches the loop below.
            Fail(ResourceStringLoader.LookupString(1372535877));
        }
        foreach (KeyValuePair<AuthMethod, string> credential in GetCredentials())
        {
            if (string.IsNullOrEmpty(credential.Value))
            {
                Fail(string.Format(ResourceStringLoader.LookupString(1372535867), ResourceStringLoader.LookupString(1372535877), credential.Key));
            }
        }
        if (GetRetryCount() < 0)
        {
            Fail(ResourceStringLoader.LookupString(1372535845));
        }
        if (GetMaxConcurrency() <= 0)
        {
            Fail(ResourceStringLoader.LookupString(1372535828));
        }
    }

    /// <summary>
    /// The logger is called before the throw, so the message is recorded even if the caller catches
    /// the exception.
    /// </summary>
    private void Fail(string reason)
    {
        string message = ResourceStringLoader.LookupString(1372535819) + reason + ResourceStringLoader.LookupString(1372536807);
        var exception = new AppException(message);
        GetErrorLogger()?.Invoke(message, exception);
        throw exception;
    }

    /// <summary>
    /// Changes and returns the given map, or a new one when it is null; existing entries under the
    /// two keys are overwritten.
    /// </summary>
    public static Dictionary<string, string> AddEnvironmentHeaders(Dictionary<string, string> headers)
    {
        if (headers == null)
        {
            headers = new Dictionary<string, string>();
        }
        headers[ResourceStringLoader.LookupString(1372536769)] = Environment.MachineName;
        headers[ResourceStringLoader.LookupString(1372536753)] = Environment.UserName;
        return headers;
    }
}
