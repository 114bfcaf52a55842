/*
 * A base JSON converter for types read from text. ReadJson turns the token into a string and hands
 * it to Parse, and WriteJson writes the value's ToString, so a value survives a round trip only if
 * Parse accepts that text.
 */
using System;
using Newtonsoft.Json;

internal abstract class ParsingJsonConverter<T> : JsonConverter<T>
{
    internal abstract T Parse(string value);

    public override T ReadJson(JsonReader reader, Type objectType, T existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        string text;
        if (reader.Value is int || reader.Value is long)
        {
            text = reader.Value.ToString();
        }
        else
        {
            // Integer tokens become their decimal text; any other non-string token, including
            // null, gives null text.
            text = reader.Value as string;
        }

        try
        {
            return Parse(text);
        }
        catch (ArgumentException ex)
        {
            // An ArgumentException from Parse surfaces as a serialization error that keeps the
            // original as its inner exception.
            throw new JsonSerializationException(ex.Message, ex);
        }
    }

    public override void WriteJson(JsonWriter writer, T value, JsonSerializer serializer)
    {
        writer.WriteValue(value.ToString());
    }
}
