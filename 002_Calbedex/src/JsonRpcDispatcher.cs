using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

internal sealed class JsonRpcDispatcher<T0, T1>
{
    private static Stack<string> ErrorMessages = new Stack<string>();
    private static readonly char[] Separators = new[] { '@' };
    private static readonly string AuthPrefix = StringResolver.ResolveString(-1736965007);
    private static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
    {
        Error = OnSerializationError,
        ContractResolver = new PropertyContractResolver(),
        MaxDepth = 128,
        Converters = new List<JsonConverter>()
        {
            new CustomJsonConverter(),
            new SecondaryJsonConverter()
        }
    };
    private readonly T0 service;
    private readonly IStringConverter<T1> converter;

    public JsonRpcDispatcher(T0 readobj, IStringConverter<T1> arg)
    {
        service = readobj;
        converter = arg;
    }

    public Tuple<string, string> BuildReply(T1 obj)
    {
        string json = JsonConvert.SerializeObject(new ResponseEnvelope<T1, ResponseStatus>(obj, ResponseStatus.Success), SerializerSettings);
        return new Tuple<string, string>(converter.ToText(default(T1)), json);
    }

    public string ExtractPayload(string request)
    {
        string[] requestTokens = request.Split(Separators, 3);
        return requestTokens[1];
    }

    public T ReadValue<T>(string res, string key)
    {
        var parseResult = JsonConvert.DeserializeObject<IDictionary<string, JToken>>(parse(res)[2], SerializerSettings)[StringResolver.ResolveString(-1736965050)];
        return parseResult.Value<T>(key);
    }

    private static string[] parse(string request)
    {
        string[] requestTokens = request.Split(Separators, 3);

        if (requestTokens.Length != 3)
        {
            throw new MetadataXmlWriter.MessageParseException(StringResolver.ResolveString(-1736965033) + request);
        }
        return requestTokens;
    }

    public Tuple<string, string> Dispatch(string request, bool rethrow)
    {
        string[] requestTokens;

        try
        {
            requestTokens = parse(request);
        }
        catch (MetadataXmlWriter.MessageParseException exceptionWithInput)
        {
            if (rethrow) throw;

            var meta = new ResponseEnvelope<T1, ResponseStatus>(converter.FromObject(exceptionWithInput), ResponseStatus.ParseError);
            Tuple<string, string> badResult = new Tuple<string, string>(converter.ToText(default(T1)), JsonConvert.SerializeObject(meta, SerializerSettings));
            return badResult;
        }

        string method = requestTokens[0];
        string id = requestTokens[1];
        string jsonPayload = requestTokens[2];

        bool isAuth = false;
        IDictionary<string, JToken> pairs;
        object resultData;
        ResponseStatus resultType;

        try
        {
            pairs = JsonConvert.DeserializeObject<object>(jsonPayload, SerializerSettings) as IDictionary<string, JToken>;
            isAuth = method.StartsWith(AuthPrefix);
            resultData = InvokeMethod(id, pairs[StringResolver.ResolveString(-1736965050)]);
            resultType = ResponseStatus.Success;
        }
        catch (Exception argumentErrorException)
        {
            if (rethrow)
            {
                throw;
            }

            if (argumentErrorException is MethodNotFoundException)
            {
                resultType = ResponseStatus.MethodNotFound;
            }
            else if (argumentErrorException is MetadataXmlWriter.MissingParameterException)
            {
                resultType = ResponseStatus.MissingParameter;
            }
            else if (argumentErrorException is MetadataXmlWriter.MessageParseException)
            {
                resultType = ResponseStatus.ParseError;
            }
            else
            {
                resultType = ResponseStatus.InternalError;
            }

            resultData = converter.FromObject(argumentErrorException);
        }

        ErrorMessages.Clear();
        string responseJson = string.Empty;

        try
        {
            responseJson = JsonConvert.SerializeObject(new ResponseEnvelope<object, ResponseStatus>(resultData, resultType), SerializerSettings);
        }
        catch (Exception responseSerializationException)
        {
            if (rethrow)
            {
                throw;
            }

            IStringConverter<T1> jsonResponse = converter;
            object errorObject;
            if (!ErrorMessages.Any())
            {
                errorObject = responseSerializationException;
            }
            else
            {
                errorObject = ErrorMessages.Pop();
            }
            var badResponse = new ResponseEnvelope<T1, ResponseStatus>(jsonResponse.FromObject(errorObject), ResponseStatus.InternalError);
            return new Tuple<string, string>(converter.ToText(default(T1)), JsonConvert.SerializeObject(badResponse, SerializerSettings));
        }

        if (isAuth)
        {
            if (resultType != ResponseStatus.Success) return new Tuple<string, string>(converter.ToText(default(T1)), responseJson);
            return null;
        }

        return new Tuple<string, string>(method, responseJson);
    }

    private static void OnSerializationError(object obj, ErrorEventArgs args)
    {
        if (args.ErrorContext.Error is OutOfMemoryException)
        {
            args.ErrorContext.Handled = false;
        }
        ErrorMessages.Push(args.ErrorContext.Error.GetType().Name + StringResolver.ResolveString(-1736965220) + args.ErrorContext.Error.Message);
        throw new Exception(StringResolver.ResolveString(-1736965125) + args.ErrorContext.Error.GetType().Name + StringResolver.ResolveString(-1736965220) + args.ErrorContext.Error.Message);
    }

    internal object InvokeMethod(string methodName, JToken argumentObject)
    {
        T0 jsonContractImplementation = service;
        List<object> parameterList = new List<object>();
        MethodInfo methodInfo = jsonContractImplementation.GetType().GetMethod(methodName);
        if (methodInfo == null || methodInfo.DeclaringType == typeof(object))
        {
            throw new MethodNotFoundException(StringResolver.ResolveString(-1736965180) + methodName);
        }
        var jsonSerializer = JsonSerializer.Create(SerializerSettings);
        //Build a list with the parameters in the order that the method
        //expects them. Convert the parameters to their required type
        //by importing the JSON in to the type. The argument objects
        //MUST be JSON serialized according to the format expected.
        foreach (ParameterInfo parameterInfo in methodInfo.GetParameters())
        {
            JToken jsonParameter = argumentObject[parameterInfo.Name];
            if (jsonParameter != null)
            {
                try
                {
                    parameterList.Add(jsonParameter.ToObject(parameterInfo.ParameterType, jsonSerializer));
                }
                catch (Exception e)
                {
                    throw new MetadataXmlWriter.MessageParseException(string.Format(StringResolver.ResolveString(-1736965332), jsonParameter, parameterInfo.ParameterType, e.Message));
                }
            }
            else if (parameterInfo.HasDefaultValue)
            {
                parameterList.Add(parameterInfo.DefaultValue);
            }
            else
            {
                //If arguments are missing a required key we cannot call the method.
                throw new MetadataXmlWriter.MissingParameterException(
                    StringResolver.ResolveString(-1736965346) + methodName + StringResolver.ResolveString(-1736861986) + parameterInfo.Name);
            }
        }

        try
        {
            return methodInfo.Invoke(jsonContractImplementation, parameterList.ToArray());
        }
        catch (TargetInvocationException targetInvocationException)
        {
            if (targetInvocationException.InnerException == null)
            {
                throw;
            }

            var edi = ExceptionDispatchInfo.Capture(targetInvocationException.InnerException);
            edi?.Throw();

            throw;
        }
    }
}
