/*
 * Converts Identifier values to and from JSON strings: reading parses the string with
 * Identifier.TryParse and throws JsonException naming the text when that fails, and writing emits
 * the value's ToString.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

internal sealed class ValueKindJsonConverter : JsonConverter<Identifier>
{
    public override Identifier Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        string text = reader.GetString();
        Identifier value;
        if (Identifier.TryParse(text, out value))
        {
            return value;
        }

        throw new JsonException(StringTable.kjf(1874124347) + text + StringTable.kjf(1874124323));
    }

    public override void Write(Utf8JsonWriter writer, Identifier value, JsonSerializerOptions options)
    {
        writer.WriteStringValue(value.ToString());
    }
}
