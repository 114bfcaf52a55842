using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Reflection;

/// <summary>
/// Method definitions available on the Client service endpoint
/// </summary>
public abstract class ServiceClientBase
{
    /// <summary>
    /// Sends method calls through a shared request queue and waits for matching answers on the
    /// response queue.
    /// </summary>
    private bool _configured;
    private BlockingCollection<MethodInvocation> _pluginRequests;
    private BlockingCollection<ConnectionInfo> _pluginResponse;

    public abstract string ClientServiceNamespace { get; }

    private TimeSpan _timeout = TimeSpan.FromMinutes(5);

    protected ServiceClientBase() { }

    /// <summary>
    /// May be called only once, and a second call throws.
    /// </summary>
    internal void Initialize(BlockingCollection<MethodInvocation> requests, BlockingCollection<ConnectionInfo> responses)
    {
        if (_configured)
            throw new Exception("Request has already beed configured");

        _pluginRequests = requests;
        _pluginResponse = responses;

        _configured = true;
    }

    /// <summary>
    /// A request id is the first 10 characters of a new GUID string.
    /// </summary>
    private string RequestId() => Guid.NewGuid().ToString().Substring(0, 10);

    /// <summary>
    /// Sends a call and blocks for up to five minutes for one response.
    /// </summary>
    protected ReturnType InvokeRemote<ReturnType>(MethodBase requestMethod, object[] args)
    {
        var id = RequestId();

        ConnectionInfo response;
        lock (_pluginResponse)
        {
            _pluginRequests.Add(new MethodInvocation
            {
                TypeName = ClientServiceNamespace,
                MethodName = id,
                Method = requestMethod,
                Arguments = args,
                IsAsync = false
            });

            // TryTake takes whatever response is next; an answer that arrives late for an earlier
            // call is discarded, and the wait goes on for this call's id.
            do
            {
                if (!_pluginResponse.TryTake(out response, _timeout))
                {
                    throw new TimeoutException(
                        $"CourierTimeoutException: {requestMethod.Name} call timed out in {_timeout.TotalSeconds} seconds.");
                }
            }
            while (response.UserName != id);
        }

        var document = JObject.Parse(response.Password);

        var data = document["data"].ToObject<ReturnType>();
        var error = document["error"].ToObject<string>();

        // Throws only when data is null and an error is present, and with both null it returns
        // default.
        if (data == null && error != null)
        {
            throw new Exception("CourierAppReponseException: " + requestMethod.Name + " - " + error + ", if you deleted the project on the web app, try create a new one.");
        }

        return data ?? default;
    }

    /// <summary>
    /// Queues the call with IsAsync set and returns without waiting for a response.
    /// </summary>
    protected void SendNotification(MethodBase requestMethod, object[] args)
    {
        var id = RequestId();

        _pluginRequests.Add(new MethodInvocation
        {
            TypeName = ClientServiceNamespace,
            MethodName = id,
            Method = requestMethod,
            Arguments = args,
            IsAsync = true
        });
        return;
    }
}
