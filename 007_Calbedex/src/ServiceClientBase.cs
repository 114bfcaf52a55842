/*
 * Turns calls into InvocationInfo entries on a request queue. For SendRequest, it then blocks
 * until a PropertyValue with the matching id arrives on a response queue. Initialize must run
 * exactly once before either send method, because both queues start null. SendRequest parses the
 * reply as JSON and returns the result, returns default when it is empty, or throws with the
 * returned error text. SendNotification only enqueues.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;

/// <summary>
/// Base class for service clients. Method calls are queued as requests for the service host
/// and the responses are read back from a shared queue.
/// </summary>
public abstract class ServiceClientBase
{
    /// <summary>
    /// Namespace of the service contract the requests belong to
    /// </summary>
    public abstract string ClientServiceNamespace { get; }
    private bool isSet = false;
    private BlockingCollection<InvocationInfo> _serviceRequestBlockingCollection;
    private BlockingCollection<PropertyValue> _serviceResponseBlockingCollection;

    internal void Initialize(
        BlockingCollection<InvocationInfo> requests,
        BlockingCollection<PropertyValue> responses)
    {
        // A second call throws, so the queues bound to an instance cannot be swapped later.
        if (isSet)
        {
            throw new Exception(
                ResourceStringLoader.LookupString(1372489314));
        }

        _serviceRequestBlockingCollection = requests;
        _serviceResponseBlockingCollection = responses;
        isSet = true;
    }

    TimeSpan _requestTimeoutDuration = TimeSpan.FromMinutes(5);

    private string NewRequestId()
    {
        // Takes the first ten characters of a GUID in its default hyphenated form: eight hex
        // digits, a hyphen and one more hex digit.
        return Guid.NewGuid().ToString().Substring(0, 10);
    }

    protected ReturnType SendRequest<ReturnType>(MethodBase method, object[] args)
    {
        string reqId = NewRequestId();
        PropertyValue resp;
        bool received;
        // Locking the response queue lets only one SendRequest per shared queue enqueue and wait
        // at a time, so a concurrent sender cannot take these replies.
        lock (_serviceResponseBlockingCollection)
        {
            _serviceRequestBlockingCollection.Add(new InvocationInfo
            {
                Category = ClientServiceNamespace,
                Message = reqId,
                Method = method,
                Arguments = args,
                Handled = false
            });

            // Wait for this request's response; a reply that arrived late for an earlier request
            // is discarded.
            do
            {
                // The timeout applies to each TryTake attempt separately, so a stream of
                // mismatched replies can extend the total wait beyond five minutes.
                received = _serviceResponseBlockingCollection.TryTake(out resp, _requestTimeoutDuration);
            }
            while (received && reqId != resp.Value);
        }

        if (received)
        {
            // Unit holds a JSON object; one property is converted to ReturnType and another to
            // string.
            var respObj = Newtonsoft.Json.Linq.JObject.Parse(resp.Unit);

            var respObjOnMsg = respObj[ResourceStringLoader.LookupString(1372518843)].ToObject<ReturnType>();
            var respExceptMsg = respObj[ResourceStringLoader.LookupString(1372518822)].ToObject<string>();

            // Throws only when the result is null and an error text is present; a non-null result
            // is returned even if an error text also came back.
            if (respObjOnMsg == null && respExceptMsg != null)
            {
                throw new Exception(ResourceStringLoader.LookupString(1372518802) + method.Name + ResourceStringLoader.LookupString(1372518770) + respExceptMsg + ResourceStringLoader.LookupString(1372531557));
            }
            if (respObjOnMsg != null)
            {
                return respObjOnMsg;
            }
            else
            {
                return default(ReturnType);
            }
        }
        else
        {
            // With the default timeout, the reported seconds value is 300.
            throw new TimeoutException(string.Format(ResourceStringLoader.LookupString(1372518765),
                method.Name, _requestTimeoutDuration.TotalSeconds));
        }
    }

    /// <summary>
    /// Queues a request without waiting for a response.
    /// </summary>
    protected void SendNotification(MethodBase method, object[] args)
    {
        string reqId = NewRequestId();
        _serviceRequestBlockingCollection.Add(new InvocationInfo
        {
            Category = ClientServiceNamespace,
            Message = reqId,
            Method = method,
            Arguments = args,
            Handled = true
        });
    }
}
