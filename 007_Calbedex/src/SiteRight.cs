using System.CodeDom.Compiler;
using Newtonsoft.Json;

[GeneratedCode("NJsonSchema", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal sealed class SiteRight
{
	private string id;

	private string siteRightId;

	[JsonProperty("id", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
	public string Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	[JsonProperty("siteRightId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
	public string SiteRightId
	{
		get
		{
			return siteRightId;
		}
		set
		{
			siteRightId = value;
		}
	}

	public string ToJson()
	{
		return JsonConvert.SerializeObject(this, new JsonSerializerSettings());
	}

	public static SiteRight FromJson(string json)
	{
		return JsonConvert.DeserializeObject<SiteRight>(json, new JsonSerializerSettings());
	}
}
