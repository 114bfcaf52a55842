using System.CodeDom.Compiler;
using ApiResult = Item;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IItemsClient
{
    ICollection<ApiResult> GetItems(bool? includeAll);
    Task<ICollection<ApiResult>> GetItemsAsync(bool? includeAll, CancellationToken cancellationToken);
    ApiResult PostItem(ApiResult body);
    Task<ApiResult> PostItemAsync(ApiResult body, CancellationToken cancellationToken);
    ApiResult GetItem(string id);
    Task<ApiResult> GetItemAsync(string id, CancellationToken cancellationToken);
    ApiResult PutItem(string id, ApiResult body);
    Task<ApiResult> PutItemAsync(string id, ApiResult body, CancellationToken cancellationToken);
    void DeleteItem(string id);
    Task DeleteItemAsync(string id, CancellationToken cancellationToken);
    ApiResult GetDefaultItem();
    Task<ApiResult> GetDefaultItemAsync(CancellationToken cancellationToken);
}
