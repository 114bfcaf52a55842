using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using System.Net.Sockets;

[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal sealed class SiteRightDto
{
  private string _id;
  private string _siteRightId;

  [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
  public string Id
  {
    get => _id;
    set => _id = value;
  }

  [Newtonsoft.Json.JsonProperty("siteRightId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
  public string SiteRightId
  {
    get => _siteRightId;
    set => _siteRightId = value;
  }

  public string ToJson()
  {
    return Newtonsoft.Json.JsonConvert.SerializeObject(this, new Newtonsoft.Json.JsonSerializerSettings());
  }

  public static SiteRightDto FromJson(string jsonData)
  {
    return Newtonsoft.Json.JsonConvert.DeserializeObject<SiteRightDto>(jsonData, new Newtonsoft.Json.JsonSerializerSettings());
  }
}
