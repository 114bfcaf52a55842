/*
 * Base for clients that forward method calls through two shared blocking queues. Bind must run
 * once before any call. CallAndWait queues a synchronous InvocationRecord and blocks until a
 * ProjectIdentity reply with the same sequence id arrives, then reads the value or error from its
 * JSON. SendNotification queues a one-way record and returns at once. Subclasses supply
 * ClientServiceNamespace, sent as ClassName.
 */
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using Newtonsoft.Json.Linq;

public abstract class RemoteCallClient
{
    private bool _wasInitiated;
    private BlockingCollection<InvocationRecord> _outboundMessages;
    private BlockingCollection<ProjectIdentity> _inboundMessages;

    /// <summary>
    /// Applies to each TryTake, so a run of non-matching replies can stretch the total wait past
    /// five minutes.
    /// </summary>
    private TimeSpan _timeout = TimeSpan.FromMinutes(5);

    public abstract string ClientServiceNamespace { get; }

    internal void Bind(BlockingCollection<InvocationRecord> outboundMessages, BlockingCollection<ProjectIdentity> inboundMessages)
    {
        // A second Bind throws; before Bind both queues are null.
        if (_wasInitiated)
            throw new Exception("The client service was already initiated.");

        _outboundMessages = outboundMessages;
        _inboundMessages = inboundMessages;

        _wasInitiated = true;
    }

    private string GetSequenceGuid()
    {
        // Ten characters of a new Guid string, e.g. "3f2a9c1e-7": eight hex digits, the hyphen,
        // one more digit.
        return Guid.NewGuid().ToString().Substring(0,10);
    }

    protected ReturnType CallAndWait<ReturnType>(System.Reflection.MethodBase method, Object[] parameters)
    {
        string sequenceGuid = GetSequenceGuid();

        ProjectIdentity responseMessage;
        // Locking the inbound queue stops two synchronous calls sharing it from taking each
        // other's replies.
        lock (_inboundMessages)
        {
            _outboundMessages.Add(new InvocationRecord()
            {
                ClassName = ClientServiceNamespace,
                MethodName = sequenceGuid,
                Method = method,
                Arguments = parameters,
                IsAsync = false
            });

            // Takes the next reply on the shared queue; a reply that arrived late for an earlier
            // call is discarded, and the wait goes on for this call's guid.
            do
            {
                if (!_inboundMessages.TryTake(out responseMessage, _timeout))
                    throw new TimeoutException(string.Format("The method call '{0}()' timed out after {1} seconds.", method.Name, _timeout.TotalSeconds));
            }
            while (sequenceGuid != responseMessage.SequenceGuid);
        }

        JObject returnData = JObject.Parse(responseMessage.Json);

        // The reply JSON is read through two properties, "Value" and "Exception".
        ReturnType value = returnData.Value<JToken>("Value").ToObject<ReturnType>();

        var exceptionReturned = returnData.Value<JToken>("Exception").ToObject<string>();

        // Only a null value with a reported exception throws; a non-null value is returned even
        // when an exception is also reported.
        if (value == null && exceptionReturned != null)
            throw new Exception(
                "Could not find a value to return, while trying to call method " 
                + method.Name + " but the responding receiver returned exception: " 
                + exceptionReturned
                + StringResolver.Resolve(539601849));

        if (value != null)
            return value;

        return default(ReturnType);
    }

    protected void SendNotification(System.Reflection.MethodBase method, Object[] parameters)
    {
        string sequenceGuid = GetSequenceGuid();

        var message = new InvocationRecord()
        {
            ClassName = ClientServiceNamespace,
            MethodName = sequenceGuid,
            Method = method,
            Arguments = parameters,
            IsAsync = true
        };

        // No reply is awaited or taken from the inbound queue.
        _outboundMessages.Add(message);
    }
}
