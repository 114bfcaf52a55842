/*
 * Base Json.NET converter for id types. Subclasses supply ParseId, this class turns the JSON token
 * into text for it, and ids are written back as strings.
 */
using System;
using Newtonsoft.Json;

internal abstract class IdJsonConverter<T> : JsonConverter<T>
{
	internal abstract T ParseId(string value);

	public override T ReadJson(JsonReader reader, Type objectType, T existingValue, bool hasExistingValue, JsonSerializer serializer)
	{
		string text;
		if (reader.Value is int || reader.Value is long)
		{
			text = reader.Value.ToString();
		}
		else
		{
			// Tokens other than integers or strings, such as null or floats, reach ParseId as
			// null.
			text = reader.Value as string;
		}
		try
		{
			return ParseId(text);
		}
		catch (ArgumentException ex)
		{
			// Rewrapping lets Json.NET report a bad id as a deserialization error.
			throw new JsonSerializationException(ex.Message, ex);
		}
	}

	public override void WriteJson(JsonWriter writer, T value, JsonSerializer serializer)
	{
		writer.WriteValue(value.ToString());
	}
}
