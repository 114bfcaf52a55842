/*
 * Dispatches messages of the form channel@method@body to public methods on a target object and
 * builds the JSON reply. Execute splits the message and reads the argument object from the body.
 * Invoke binds that object's entries to parameters by name. Every outcome is paired with a
 * ResponseStatus, and the converter turns exceptions into reply values. A static stack carries
 * serializer failure text from OnSerializationError back to Execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

internal sealed class RemoteCallSerializer<T0, T1> {
    /// <summary>
    /// This field is static, so one stack serves every instance with the same T0 and T1. Execute
    /// clears it before serializing and pops the newest entry after a failure.
    /// </summary>
    private static Stack<string> errorMessages;
    private static readonly char[] separator;
    private static readonly string replyPrefix;
    private static readonly JsonSerializerSettings settings;
    private readonly T0 target;
    private readonly IStringConverter<T1> converter;

    static RemoteCallSerializer() {
        errorMessages = new Stack<string>();
        separator = new char[] { '@' };
        replyPrefix = StringTable.Get(1874163438);
        // The Error callback records and then throws, so a bad value aborts serialization instead
        // of being skipped. MaxDepth caps nesting at 128 while reading.
        settings = new JsonSerializerSettings {
            Error = OnSerializationError,
            ContractResolver = new DataMemberContractResolver(),
            MaxDepth = 128,
            Converters = new List<JsonConverter> { new TextParser(), new NullableValueParser(), new IdentifierParser() }
        };
    }

    public RemoteCallSerializer(T0 target, IStringConverter<T1> converter) {
        this.target = target;
        this.converter = converter;
    }

    /// <summary>
    /// Wraps the value with Ok status. The first element comes from converting default(T1), not
    /// from value, as on the error paths.
    /// </summary>
    public Tuple<string, string> Serialize(T1 value) {
        string json = JsonConvert.SerializeObject(new ValueResultPair<T1, ResponseStatus>(value, ResponseStatus.Ok), settings);
        return new Tuple<string, string>(converter.Serialize(default(T1)), json);
    }

    /// <summary>
    /// Returns the middle, method-name segment. Without an '@' the split has one part, and indexing
    /// throws IndexOutOfRangeException rather than ConversionException.
    /// </summary>
    public string ExtractPayload(string message) {
        return message.Split(separator, 3)[1];
    }

    /// <summary>
    /// Parses the body segment as a JSON object, takes the entry under the arguments key, and
    /// returns its property named key converted to T.
    /// </summary>
    public T DeserializeResult<T>(string message, string key) {
        JToken result = JsonConvert.DeserializeObject<IDictionary<string, JToken>>(SplitMessage(message)[2], settings)[StringTable.Get(1874163425)];
        return result.Value<T>(key);
    }

    private static string[] SplitMessage(string message) {
        // Example: "a@Run@{\"x\":\"p@q\"}" gives "a", "Run" and the whole body, because the split
        // stops at three parts. Fewer than three parts throws.
        string[] parts = message.Split(separator, 3);
        if (parts.Length != 3) {
            throw new XmlDataSerializer.ConversionException(StringTable.Get(1874163344) + message);
        }
        return parts;
    }

    /// <summary>
    /// With rethrow set, every failure propagates. Otherwise each failure becomes a reply. The
    /// method returns null only for a successful call on a reply-prefixed channel, and failures on
    /// such a channel go back under the converter key.
    /// </summary>
    public Tuple<string, string> Execute(string message, bool rethrow) {
        string[] parts;
        try {
            parts = SplitMessage(message);
        } catch (XmlDataSerializer.ConversionException ex) {
            if (rethrow) {
                throw;
            }
            ValueResultPair<T1, ResponseStatus> failure = new ValueResultPair<T1, ResponseStatus>(converter.Deserialize(ex), ResponseStatus.ConversionError);
            return new Tuple<string, string>(converter.Serialize(default(T1)), JsonConvert.SerializeObject(failure, settings));
        }
        string channel = parts[0];
        string methodName = parts[1];
        string body = parts[2];
        bool isReply = false;
        object result;
        ResponseStatus status;
        try {
            // A body that is not a JSON object makes the cast give null, so the indexer throws and
            // the status is Error. isReply is set only after parsing, so a malformed body is
            // answered on the original channel.
            IDictionary<string, JToken> arguments = JsonConvert.DeserializeObject<object>(body, settings) as IDictionary<string, JToken>;
            isReply = channel.StartsWith(replyPrefix);
            result = Invoke(methodName, arguments[StringTable.Get(1874163425)]);
            status = ResponseStatus.Ok;
        } catch (Exception ex) {
            if (rethrow) {
                throw;
            }
            if (ex is RemoteMethodNotFoundException) {
                status = ResponseStatus.MethodNotFound;
            } else if (ex is XmlDataSerializer.MissingNodeException) {
                status = ResponseStatus.MissingParameter;
            } else if (ex is XmlDataSerializer.ConversionException) {
                status = ResponseStatus.ConversionError;
            } else {
                status = ResponseStatus.Error;
            }
            result = converter.Deserialize(ex);
        }
        // Cleared first so that a failure below can only pop text from this serialization.
        errorMessages.Clear();
        string json = string.Empty;
        try {
            json = JsonConvert.SerializeObject(new ValueResultPair<object, ResponseStatus>(result, status), settings);
        } catch (Exception ex) {
            if (rethrow) {
                throw;
            }
            object error;
            // Sends the recorded serializer message if there is one, and otherwise the caught
            // exception itself.
            if (!errorMessages.Any()) {
                error = ex;
            } else {
                error = errorMessages.Pop();
            }
            ValueResultPair<T1, ResponseStatus> failure = new ValueResultPair<T1, ResponseStatus>(converter.Deserialize(error), ResponseStatus.Error);
            return new Tuple<string, string>(converter.Serialize(default(T1)), JsonConvert.SerializeObject(failure, settings));
        }
        if (isReply) {
            if (status != ResponseStatus.Ok) {
                return new Tuple<string, string>(converter.Serialize(default(T1)), json);
            }
            return null;
        }
        return new Tuple<string, string>(channel, json);
    }

    /// <summary>
    /// Pushes the error's type name and message, then throws so that serialization stops. Execute
    /// pops the pushed text as the reply value.
    /// </summary>
    private static void OnSerializationError(object sender, ErrorEventArgs args) {
        if (args.ErrorContext.Error is OutOfMemoryException) {
            args.ErrorContext.Handled = false;
        }
        errorMessages.Push(args.ErrorContext.Error.GetType().Name + StringTable.Get(1874163291) + args.ErrorContext.Error.Message);
        throw new Exception(StringTable.Get(1874163316) + args.ErrorContext.Error.GetType().Name + StringTable.Get(1874163291) + args.ErrorContext.Error.Message);
    }

    /// <summary>
    /// GetMethod finds a public method by exact name, and an unknown name raises
    /// RemoteMethodNotFoundException. Parameters are filled in declared order from the same-named
    /// properties.
    /// </summary>
    internal object Invoke(string methodName, JToken arguments) {
        T0 instance = target;
        List<object> values = new List<object>();
        MethodInfo method = instance.GetType().GetMethod(methodName);
        if (method == null) {
            throw new RemoteMethodNotFoundException(StringTable.Get(1874163299) + methodName);
        }
        JsonSerializer serializer = JsonSerializer.Create(settings);
        foreach (ParameterInfo parameter in method.GetParameters()) {
            JToken value = arguments[parameter.Name];
            if (value != null) {
                try {
                    // A conversion failure is rethrown as ConversionException with the raw value,
                    // the target type and the cause.
                    values.Add(value.ToObject(parameter.ParameterType, serializer));
                } catch (Exception ex) {
                    throw new XmlDataSerializer.ConversionException(string.Format(StringTable.Get(1874163211), value, parameter.ParameterType, ex.Message));
                }
            } else if (parameter.HasDefaultValue) {
                values.Add(parameter.DefaultValue);
            } else {
                throw new XmlDataSerializer.MissingNodeException(StringTable.Get(1874163161) + methodName + StringTable.Get(1874129550) + parameter.Name);
            }
        }
        try {
            return method.Invoke(instance, values.ToArray());
        } catch (TargetInvocationException ex) {
            if (ex.InnerException == null) {
                throw;
            }
            // Rethrows the target method's own exception with its original stack, so Execute
            // classifies it by its real type. The following throw only satisfies the compiler.
            ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            throw;
        }
    }
}
