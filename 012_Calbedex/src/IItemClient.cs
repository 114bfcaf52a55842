using System.CodeDom.Compiler;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IItemClient
{
    ApiResult GetItem(string id);
    Task<ApiResult> GetItemAsync(string id, CancellationToken cancellationToken);
}
