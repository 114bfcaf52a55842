/// <summary>
/// A Newtonsoft JSON converter base that reads integer or string tokens as text and passes them to
/// ParseValue, rethrowing an ArgumentException as a JsonSerializationException. Writing emits the
/// value's ToString text.
/// </summary>
internal abstract class ParsedValueConverter<T> : Newtonsoft.Json.JsonConverter<T>
{
    internal abstract T ParseValue(string value);

    public override T ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, T existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        string text = null;
        T result;
        // Any other token, such as null or a float, leaves text null, and ParseValue then receives
        // null.
        if (reader.Value is int || reader.Value is long)
        {
            text = reader.Value!.ToString();
        }
        else
        {
            if (reader.Value is string text2)
            {
                text = text2;
            }
        }
        try
        {
            result = ParseValue(text!);
        }
        catch (System.ArgumentException innerException)
        {
            throw new Newtonsoft.Json.JsonSerializationException(innerException.Message, innerException);
        }
        return result;
    }

    public override void WriteJson(Newtonsoft.Json.JsonWriter writer, T value, Newtonsoft.Json.JsonSerializer serializer)
    {
        writer.WriteValue(value.ToString()!);
    }
}
