using Newtonsoft.Json;

[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal sealed class JsonPayload
{
    [JsonProperty("id", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string Id { get; set; }

    public string ToJson()
    {
        return JsonConvert.SerializeObject(this, new JsonSerializerSettings());
    }

    public static JsonPayload FromJson(string data)
    {
        return JsonConvert.DeserializeObject<JsonPayload>(data, new JsonSerializerSettings());
    }
}
