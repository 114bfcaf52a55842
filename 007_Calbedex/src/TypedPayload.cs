/*
 * Turns a JSON body into one of six TypedPayload subtypes, chosen by a discriminator field read
 * from the raw object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

internal class TypedPayload
{
    private string _type;

    [JsonProperty("type")]
    public string PayloadType
    {
        get => _type;
        protected set => _type = value;
    }

    public static TypedPayload Parse(string body)
    {
        // Null, empty or whitespace bodies yield null rather than an exception.
        if (string.IsNullOrWhiteSpace(body))
            return null;

        // The body is parsed twice: once into a JObject to read the discriminator, then again by
        // the chosen subtype deserializer; malformed JSON fails here.
        var jsonObject = JObject.Parse(body);
        var type = jsonObject[ResourceStringLoader.LookupString(1372562692)]?.ToString();

        if (type == ResourceStringLoader.LookupString(1372464447))
            return JsonConvert.DeserializeObject<GeoPoint>(body);
        if (type == ResourceStringLoader.LookupString(1372476936))
            return JsonConvert.DeserializeObject<PolygonData>(body);
        if (type == ResourceStringLoader.LookupString(1372476959))
            return JsonConvert.DeserializeObject<SheetPayload>(body);
        if (type == ResourceStringLoader.LookupString(1372477513))
            return JsonConvert.DeserializeObject<GeoPolygon>(body);
        if (type == ResourceStringLoader.LookupString(1372473855))
            return JsonConvert.DeserializeObject<PolygonGeometry2>(body);
        if (type == ResourceStringLoader.LookupString(1372473809))
            return JsonConvert.DeserializeObject<MultiPolygonGeometry>(body);
        // A missing or unrecognised type ends here, with the type value appended to the message.
        throw new JsonSerializationException(ResourceStringLoader.LookupString(1372473798) + type);
    }
}
