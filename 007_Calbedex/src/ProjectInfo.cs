using Newtonsoft.Json;

/// <summary>
/// This class provides the remote Source Configuration.
/// </summary>

#pragma warning disable
[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal sealed class ProjectInfo {
    private string shardId;

    private string name;

    private string serviceBaseUrl;

    private string webClientBaseUrl;

    private string version;

    private BuildRole shardType;

    private bool isUnavailable;

    /// <summary>
    /// Gets or sets the shard id.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("shardId", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string ShardId { get { return this.shardId; } set { this.shardId = value; } }

    /// <summary>
    /// Gets or sets the shard name.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("name", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string Name { get { return this.name; } set { this.name = value; } }

    /// <summary>
    /// Gets or sets the service base URL.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("serviceBaseUrl", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string ServiceBaseUrl { get { return this.serviceBaseUrl; } set { this.serviceBaseUrl = value; } }

    /// <summary>
    /// Gets or sets the frontend application base URL.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("webClientBaseUrl", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string WebClientBaseUrl { get { return this.webClientBaseUrl; } set { this.webClientBaseUrl = value; } }

    /// <summary>
    /// Gets or sets the shard service version.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("version", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public string Version { get { return this.version; } set { this.version = value; } }

    /// <summary>
    /// Gets or sets the shard type.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("shardType", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    [Newtonsoft.Json.JsonConverterAttribute(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public BuildRole ShardType { get { return this.shardType; } set { this.shardType = value; } }

    /// <summary>
    /// Gets or sets a value indicating whether the shard is unavailable.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("isUnavailable", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public bool IsUnavailable { get { return this.isUnavailable; } set { this.isUnavailable = value; } }

    /// <summary>
    /// Serializes this object into JSON string.
    /// </summary>
    public string ToJson()
    {
        var settings = new Newtonsoft.Json.JsonSerializerSettings();
        var json = Newtonsoft.Json.JsonConvert.SerializeObject(this, settings);
        return json;
    }

    /// <summary>
    /// Deserializes the JSON string into a ProjectInfo object.
    /// </summary>
    public static ProjectInfo FromJson(string jsonString)
    {
        var settings = new Newtonsoft.Json.JsonSerializerSettings();
        var sourceConfiguration = Newtonsoft.Json.JsonConvert.DeserializeObject<ProjectInfo>(jsonString, settings);
        return sourceConfiguration;
    }
}
