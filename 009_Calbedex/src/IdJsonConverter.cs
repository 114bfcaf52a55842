using Newtonsoft.Json;
using System;

internal abstract class IdJsonConverter<T0> : JsonConverter<T0>
{
    abstract internal T0 ParseId(string value);

    /// <summary>
    /// Accepts integer or string tokens, and any other token reaches ParseId as null.
    /// </summary>
    public override T0 ReadJson(JsonReader reader, Type objectType, T0 existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        string? input = null;
        if (reader.Value is int || reader.Value is long)
            input = (reader.Value).ToString();
        else
            if (reader.Value is string str)
            input = str;

        // ArgumentException from ParseId is rethrown as JsonSerializationException so the failure
        // surfaces as a deserialization error.
        try
        {
            return ParseId(input);
        }
        catch (ArgumentException ex)
        {
            throw new JsonSerializationException(ex.Message, ex);
        }
    }

    public override void WriteJson(JsonWriter writer, T0 value, JsonSerializer serializer)
    {
        // Always written as a string, even when the id was read from a number.
        writer.WriteValue(value.ToString());
    }
}
