/*
 * Dispatches remote calls by reflection. A request of the form id@method@json is split on '@', and
 * the JSON body's arguments object is bound to the backend method's parameters by name. The return
 * value, or the failure, is wrapped with a JsonTransferType status into a JSON reply, with the
 * status chosen from the exception type. The converter turns exceptions into reply values and
 * supplies the id used for replies that cannot use the request's id. Requests whose id starts with
 * the event prefix get no reply on success. All serialization shares one static settings object,
 * whose error handler records the message on a static stack and throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

internal sealed class RemoteCallDispatcher<cmdTypes, cmdProducts>
{
    private readonly cmdTypes _backend;
    private readonly IConverter<cmdProducts> _failWith;
    /// <summary>
    /// Static, so it is shared by every dispatcher. ProcessRequest clears it before writing a reply
    /// and pops it if the write fails.
    /// </summary>
    private static Stack<string> _serializationErrorMessages = new Stack<string>();
    /// <summary>
    /// Split with a count of 3, so any '@' inside the JSON body stays in the third part.
    /// </summary>
    private static readonly char[] _delimiter = new char[]{'@'};
    private static readonly string _eventPrefix = StringResolver.Resolve(539507028);
    /// <summary>
    /// MaxDepth 128 caps nesting. The resolver and both converters apply to reading and writing
    /// alike.
    /// </summary>
    private static readonly JsonSerializerSettings _deserializationSettings = new JsonSerializerSettings()
    {
        Error = _deserializationErrorHandler,
        ContractResolver = new CommandAttributeFilter(),
        MaxDepth = 128,
        Converters = new List<JsonConverter>() { new HlReader(), new NullableHlParser() }
    };

    public RemoteCallDispatcher(cmdTypes backend, IConverter<cmdProducts> eventOut)
    {
        _backend = backend;
        _failWith = eventOut;
    }

    /// <summary>
    /// Wraps the result with Response status. The returned id is the converter's format of the
    /// default value, not a request id.
    /// </summary>
    public Tuple<string, string> Serialize(cmdProducts result)
    {
        var reversedEnvelope = new Pair3<cmdProducts, JsonTransferType>(result, JsonTransferType.Response);
        var payload = JsonConvert.SerializeObject(reversedEnvelope, _deserializationSettings);
        return new Tuple<string, string>(_failWith.Format(default(cmdProducts)), payload);
    }

    /// <summary>
    /// Returns the middle part, the method name. A reply with no '@' has no second element, and
    /// indexing throws.
    /// </summary>
    public string ExtractBody(string reply)
    {
        var identifiers = reply.Split(_delimiter, 3);
        var result = identifiers[1];
        return result;
    }

    /// <summary>
    /// Deserializes the third part, takes the object under the shared arguments key, and reads the
    /// value named eventIdentifier as T.
    /// </summary>
    public T ReadField<T>(string reply, string eventIdentifier)
    {
        var identifiers = DecodeIdentifiers(reply);
        var envelope = JsonConvert.DeserializeObject<IDictionary<string, JToken>>(identifiers[2], _deserializationSettings);
        var result = envelope[StringResolver.Resolve(539507015)].Value<T>(eventIdentifier);
        return result;
    }

    /// <summary>
    /// Example: "7@Ping@{}" gives ["7","Ping","{}"], while "7@Ping" gives two parts and throws
    /// ValueFormatException.
    /// </summary>
    private static string[] DecodeIdentifiers(string reply)
    {
        var identifiers = reply.Split(_delimiter, 3);

        if (identifiers.Length != 3)
        {
            throw new XElementSerializer.ValueFormatException(StringResolver.Resolve(539506870) + reply);
        }

        return identifiers;
    }

    /// <summary>
    /// Runs in three stages: decode, invoke, serialize. With failHard set, each stage rethrows its
    /// exception; otherwise it returns (id, payload), or null for a successful event.
    /// </summary>
    public Tuple<string, string> ProcessRequest(string message, bool failHard)
    {
        string[] identifiers;
        try
        {
            identifiers = DecodeIdentifiers(message);
        }
        catch (XElementSerializer.ValueFormatException e)
        {
            if (failHard)
            {
                throw;
            }

            // An undecodable request has no usable id, so the converter's default id is used.
            var decodeFailure = new Pair3<cmdProducts, JsonTransferType>(_failWith.Parse(e), JsonTransferType.InvalidFormat);
            return new Tuple<string, string>(_failWith.Format(default(cmdProducts)), JsonConvert.SerializeObject(decodeFailure, _deserializationSettings));
        }

        string payload;
        object result;
        JsonTransferType status;
        var dead = false;
        try
        {
            // A body that is not a JSON object leaves the envelope null. The indexer then throws,
            // and the failure is reported as UnknownError.
            var envelope = JsonConvert.DeserializeObject<object>(identifiers[2], _deserializationSettings) as IDictionary<string, JToken>;
            // Computed before invocation, so a failing event is still recognized as an event.
            dead = identifiers[0].StartsWith(_eventPrefix);
            result = InvokeMethod(identifiers[1], envelope[StringResolver.Resolve(539507015)]);
            status = JsonTransferType.Response;
        }
        catch (Exception e)
        {
            if (failHard)
            {
                throw;
            }

            if (e is DispatchNotFoundException)
            {
                status = JsonTransferType.MethodNotFound;
            }
            else if (e is XElementSerializer.ElementMissingException)
            {
                status = JsonTransferType.ArgumentMissing;
            }
            else if (e is XElementSerializer.ValueFormatException)
            {
                status = JsonTransferType.InvalidFormat;
            }
            else
            {
                status = JsonTransferType.UnknownError;
            }

            result = _failWith.Parse(e);
        }

        // Cleared so that a pop after a failed write returns an error from this write only.
        _serializationErrorMessages.Clear();
        payload = string.Empty;

        try
        {
            var reversedEnvelope = new Pair3<object, JsonTransferType>(result, status);
            payload = JsonConvert.SerializeObject(reversedEnvelope, _deserializationSettings);
        }
        catch (Exception failuiure)
        {
            if (failHard)
            {
                throw;
            }

            // Prefers the handler's recorded "Type + separator + message" text over the wrapper
            // exception.
            var last = _serializationErrorMessages.Any() ? _serializationErrorMessages.Pop() : failuiure as object;
            var reversedFailure = new Pair3<cmdProducts, JsonTransferType>(_failWith.Parse(last), JsonTransferType.UnknownError);
            var error = JsonConvert.SerializeObject(reversedFailure, _deserializationSettings);
            return new Tuple<string, string>(_failWith.Format(default(cmdProducts)), error);
        }

        // A successful event returns null, so no reply is sent. A failed event is answered under
        // the default id instead of its own.
        if (dead)
        {
            if (status != JsonTransferType.Response)
            {
                return new Tuple<string, string>(_failWith.Format(default(cmdProducts)), payload);
            }

            return null;
        }

        return new Tuple<string, string>(identifiers[0], payload);
    }

    /// <summary>
    /// Every error during serialization or deserialization is pushed onto the stack and turned into
    /// a thrown exception, so Json.NET stops rather than skipping the faulty member.
    /// </summary>
    private static void _deserializationErrorHandler(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
    {
        if (args.ErrorContext.Error is OutOfMemoryException)
        {
            args.ErrorContext.Handled = false;
        }
        _serializationErrorMessages.Push(args.ErrorContext.Error.GetType().Name + StringResolver.Resolve(539506817) + args.ErrorContext.Error.Message);
        throw new Exception(StringResolver.Resolve(539506906) + args.ErrorContext.Error.GetType().Name + StringResolver.Resolve(539506817) + args.ErrorContext.Error.Message);
    }

    /// <summary>
    /// Finds a public method by name. For each parameter: a present value is converted with the
    /// shared settings, and a conversion failure becomes ValueFormatException; a missing value uses
    /// the parameter's default if it has one; otherwise ElementMissingException is thrown. Example:
    /// Add(int a, int b = 1) with {"a":2} calls Add(2,1).
    /// </summary>
    internal object InvokeMethod(string method, JToken payload)
    {
        var bck = _backend;
        var args = new List<object>();

        var methodInfo = bck.GetType().GetMethod(method);
        if (methodInfo == null)
        {
            throw new DispatchNotFoundException(StringResolver.Resolve(539506889) + method);
        }

        var serializer = JsonSerializer.Create(_deserializationSettings);

        foreach (var parameterInfo in methodInfo.GetParameters())
        {
            var order = payload[parameterInfo.Name];
            if (order != null)
            {
                try
                {
                    args.Add(order.ToObject(parameterInfo.ParameterType, serializer));
                }
                catch (Exception e)
                {
                    throw new XElementSerializer.ValueFormatException(string.Format(StringResolver.Resolve(539506737), order, parameterInfo.ParameterType, e.Message));
                }
            }
            else if (parameterInfo.HasDefaultValue)
            {
                args.Add(parameterInfo.DefaultValue);
            }
            else
            {
                throw new XElementSerializer.ElementMissingException(StringResolver.Resolve(539506815) + method + StringResolver.Resolve(539601613) + parameterInfo.Name);
            }
        }
        try
        {
            return methodInfo.Invoke(bck, args.ToArray());
        }
        catch (TargetInvocationException tie)
        {
            if (tie.InnerException == null)
            {
                throw;
            }

            var rethrow = ExceptionDispatchInfo.Capture(tie.InnerException);
            if (rethrow != null)
            {
                rethrow.Throw();
            }

            throw;
        }
    }

}
