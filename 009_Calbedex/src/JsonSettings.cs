/*
 * Supplies a new array holding two custom Json.NET converters on every call.
 */
using Newtonsoft.Json;

internal sealed class JsonSettings
{
    public static JsonConverter[] GetJsonConverters()
    {
        return new JsonConverter[] { new TextParser(), new NullableValueParser() };
    }
}
