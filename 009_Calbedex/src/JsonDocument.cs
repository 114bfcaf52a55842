/*
 * Generated JSON model with a single id field, converted to and from JSON with Newtonsoft.Json
 * default settings.
 */
using Newtonsoft.Json;

[global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal sealed class JsonDocument
{
    private string id;

    /// <summary>
    /// A null Id is left out when writing, and reading an explicit JSON null for id fails because
    /// of DisallowNull.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("id", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string Id
    {
        get{ return id; }
        set{ id = value; }
    }
    
    public string ToJson()
    {
        return JsonConvert.SerializeObject(this, new JsonSerializerSettings());
    }
    
    public static JsonDocument FromJson(string data)
    {
        return JsonConvert.DeserializeObject<JsonDocument>(data, new JsonSerializerSettings());
    }
}
