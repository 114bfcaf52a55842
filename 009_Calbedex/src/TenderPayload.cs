using Newtonsoft.Json;
using System.CodeDom.Compiler;

/// <summary>
/// Represents a tender ID object with JSON serialization capabilities.
/// </summary>
[GeneratedCode("NJsonSchema", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal sealed class TenderPayload
{
    private string _tenderId;

    [JsonProperty("obfuscatedTenderId", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string TenderId
    {
        get { return _tenderId; }
        set { _tenderId = value; }
    }

    public string ToJson()
    {
        var settings = new JsonSerializerSettings { };
        return JsonConvert.SerializeObject(this, settings);
    }

    public static TenderPayload FromJson(string json)
    {
        return JsonConvert.DeserializeObject<TenderPayload>(json, new JsonSerializerSettings { });
    }
}
