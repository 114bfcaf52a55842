/*
 * Holds an error description with type, title, status, detail and instance fields. The fields map
 * to lowercase JSON names and are converted to and from JSON with Newtonsoft.Json.
 */
using Newtonsoft.Json;

[global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal sealed class ProblemDetails 
{
    private string _type;
    private string _title;
    private int? _status;
    private string _detail;
    private string _instance;

    /// <summary>
    /// Null values are skipped when serializing, so an unset field writes no key; Required.Default
    /// accepts a missing key on read and leaves the field null.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("type", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string Type
    {
        get { return _type; }
        set { _type = value; }
    }

    [Newtonsoft.Json.JsonProperty("title", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string Title
    {
        get { return _title; }
        set { _title = value; }
    }

    /// <summary>
    /// Nullable, so a body without a status stays distinct from a status of zero.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("status", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public int? Status
    {
        get { return _status; }
        set { _status = value; }
    }

    [Newtonsoft.Json.JsonProperty("detail", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string Detail
    {
        get { return _detail; }
        set { _detail = value; }
    }

    [Newtonsoft.Json.JsonProperty("instance", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    public string ToJson() 
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
    }

    /// <summary>
    /// Malformed JSON makes Newtonsoft throw, and a JSON null literal returns null rather than an
    /// empty object.
    /// </summary>
    public static ProblemDetails FromJson(string data) 
    {
        return Newtonsoft.Json.JsonConvert.DeserializeObject<ProblemDetails>(data, new Newtonsoft.Json.JsonSerializerSettings());
    }
}
