/*
 * Routes text messages of the form id@method@payload to public methods of a handler object by
 * reflection and returns a reply pair of an id string and JSON. Dispatch splits the message,
 * parses the payload as a JSON object, and passes the token under a looked-up key to InvokeMethod,
 * which binds arguments by parameter name. The result, or an error mapped to a status, is wrapped
 * in a ResultPair and serialized. Instances of one closed generic type share the static serializer
 * settings and a static stack of error messages that the settings' Error handler fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

internal sealed class ReflectiveInvoker<THandler, TId>
{
	private readonly THandler handler;

	private readonly IValueConverter<TId> idConverter;

	private static Stack<string> errorMessages = new Stack<string>();

	/// <summary>
	/// Used with a split limit of 3, so only the first two '@' separate fields and the payload may
	/// itself contain '@': "7@Add@{"a":"x@y"}" splits into 7, Add and the whole JSON text.
	/// </summary>
	private static readonly char[] separator = new char[1] { '@' };

	private static readonly string eventPrefix = ResourceStringLoader.LookupString(1372487775);

	/// <summary>
	/// The Error handler records the error type and message on errorMessages and then always
	/// throws, so any serializer error aborts the call; MaxDepth limits nesting to 128 levels.
	/// </summary>
	private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
	{
		Error = delegate(object sender, ErrorEventArgs args)
		{
			if (args.ErrorContext.Error is OutOfMemoryException)
			{
				args.ErrorContext.Handled = false;
			}
			errorMessages.Push(args.ErrorContext.Error.GetType().Name + ResourceStringLoader.LookupString(1372487692) + args.ErrorContext.Error.Message);
			throw new Exception(ResourceStringLoader.LookupString(1372488661) + args.ErrorContext.Error.GetType().Name + ResourceStringLoader.LookupString(1372487692) + args.ErrorContext.Error.Message);
		},
		ContractResolver = new RequiredMemberResolver(),
		MaxDepth = 128,
		Converters = new List<JsonConverter>
		{
			new StringParser(),
			new NullableIdParser()
		}
	};

	public ReflectiveInvoker(THandler handler, IValueConverter<TId> idConvert)
	{
		this.handler = handler;
		idConverter = idConvert;
	}

	public Tuple<string, string> CreateResponse(TId response)
	{
		// The value is serialized as a Success pair, but it is paired with the string for
		// default(TId) rather than a message id.
		string value = JsonConvert.SerializeObject(new ResultPair<TId, ResponseStatus>(response, ResponseStatus.Success), settings);
		return new Tuple<string, string>(idConverter.ConvertToString(default(TId)), value);
	}

	public string ExtractPayload(string message)
	{
		return SplitMessage(message)[2];
	}

	public T ReadField<T>(string message, string fieldName)
	{
		// Reads the same parameter-token key that Dispatch uses, then the named field converted to
		// T.
		return JsonConvert.DeserializeObject<IDictionary<string, JToken>>(SplitMessage(message)[2], settings)[ResourceStringLoader.LookupString(1372487754)].Value<T>(fieldName);
	}

	private static string[] SplitMessage(string message)
	{
		string[] array = message.Split(separator, 3);
		if (array.Length != 3)
		{
			throw new XElementSerializer.BindingException(ResourceStringLoader.LookupString(1372487737) + message);
		}
		return array;
	}

	public Tuple<string, string> Dispatch(string message, bool suppressMessageSendingOnExceptions)
	{
		string[] array;
		try
		{
			array = SplitMessage(message);
		}
		catch (XElementSerializer.BindingException ex)
		{
			// When suppressMessageSendingOnExceptions is set, exceptions go to the caller instead
			// of becoming an error reply; each catch below follows the same rule.
			if (suppressMessageSendingOnExceptions)
			{
				throw;
			}
			ResultPair<TId, ResponseStatus> obj = new ResultPair<TId, ResponseStatus>(idConverter.ConvertFromObject(ex), ResponseStatus.InvalidRequest);
			return new Tuple<string, string>(idConverter.ConvertToString(default(TId)), JsonConvert.SerializeObject(obj, settings));
		}
		string messageId = array[0];
		string methodName = array[1];
		string input = array[2];
		bool isEvent = false;
		object result;
		ResponseStatus status;
		try
		{
			// The as cast yields null for payloads that are not JSON objects, and indexing null
			// then falls into the generic Error status.
			IDictionary<string, JToken> dictionary = JsonConvert.DeserializeObject(input, settings) as IDictionary<string, JToken>;
			// isEvent is set only after the payload parses, so a payload that fails to parse is
			// answered under its own message id even when the id marks an event.
			isEvent = messageId.StartsWith(eventPrefix);
			result = InvokeMethod(methodName, dictionary[ResourceStringLoader.LookupString(1372487754)]);
			status = ResponseStatus.Success;
		}
		catch (Exception ex2)
		{
			if (suppressMessageSendingOnExceptions)
			{
				throw;
			}
			// The listed exception types map to their own statuses and anything else becomes
			// Error; the exception itself is converted into the result value.
			if (ex2 is ResolutionException)
			{
				status = ResponseStatus.MethodNotFound;
			}
			else if (ex2 is XElementSerializer.MissingParameterException)
			{
				status = ResponseStatus.MissingParameter;
			}
			else if (ex2 is XElementSerializer.BindingException)
			{
				status = ResponseStatus.InvalidRequest;
			}
			else
			{
				status = ResponseStatus.Error;
			}
			result = idConverter.ConvertFromObject(ex2);
		}
		// Cleared just before the result is serialized, so the stack holds only errors from that
		// serialization for the fallback below.
		errorMessages.Clear();
		string json = string.Empty;
		try
		{
			json = JsonConvert.SerializeObject(new ResultPair<object, ResponseStatus>(result, status), settings);
		}
		catch (Exception ex3)
		{
			if (suppressMessageSendingOnExceptions)
			{
				throw;
			}
			object error;
			// Prefers the serializer's recorded message.
			if (errorMessages.Any())
			{
				error = errorMessages.Pop();
			}
			else
			{
				error = ex3;
			}
			ResultPair<TId, ResponseStatus> failure = new ResultPair<TId, ResponseStatus>(idConverter.ConvertFromObject(error), ResponseStatus.Error);
			return new Tuple<string, string>(idConverter.ConvertToString(default(TId)), JsonConvert.SerializeObject(failure, settings));
		}
		// Event messages get no reply on success (null) and a failure reply under the default id
		// string; other messages always get a reply under their message id.
		if (isEvent)
		{
			if (status != ResponseStatus.Success)
			{
				return new Tuple<string, string>(idConverter.ConvertToString(default(TId)), json);
			}
			return null;
		}
		return new Tuple<string, string>(messageId, json);
	}

	internal object InvokeMethod(string methodName, JToken parameters)
	{
		THandler val = handler;
		List<object> list = new List<object>();
		// GetMethod by name alone sees only public methods and throws AmbiguousMatchException for
		// overloaded names, which Dispatch reports as Error; methods declared on object are
		// refused.
		MethodInfo method = val.GetType().GetMethod(methodName);
		if (method == null || method.DeclaringType == typeof(object))
		{
			throw new ResolutionException(ResourceStringLoader.LookupString(1372488644) + methodName);
		}
		JsonSerializer jsonSerializer = JsonSerializer.Create(settings);
		foreach (ParameterInfo parameterInfo in method.GetParameters())
		{
			// A value that is present but fails conversion becomes a BindingException; an absent
			// one falls back to the declared default, and failing that raises
			// MissingParameterException.
			JToken jToken = parameters[parameterInfo.Name];
			if (jToken != null)
			{
				try
				{
					list.Add(jToken.ToObject(parameterInfo.ParameterType, jsonSerializer));
					continue;
				}
				catch (Exception ex)
				{
					throw new XElementSerializer.BindingException(string.Format(ResourceStringLoader.LookupString(1372488636), jToken, parameterInfo.ParameterType, ex.Message));
				}
			}
			if (parameterInfo.HasDefaultValue)
			{
				list.Add(parameterInfo.DefaultValue);
				continue;
			}
			throw new XElementSerializer.MissingParameterException(ResourceStringLoader.LookupString(1372488562) + methodName + ResourceStringLoader.LookupString(1372522377) + parameterInfo.Name);
		}
		try
		{
			return method.Invoke(val, list.ToArray());
		}
		catch (TargetInvocationException ex2)
		{
			if (ex2.InnerException == null)
			{
				throw;
			}
			// Rethrows the handler's own exception with its original stack trace, so Dispatch
			// classifies that exception rather than the reflection wrapper.
			ExceptionDispatchInfo.Capture(ex2.InnerException)?.Throw();
			throw;
		}
	}
}
