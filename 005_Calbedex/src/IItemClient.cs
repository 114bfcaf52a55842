using ApiResult = Item;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IItemClient
{
    ICollection<ApiResult> GetItems(bool? includeDeleted);
    Task<ICollection<ApiResult>> GetItemsAsync(bool? includeDeleted, CancellationToken cancellationToken);
    ApiResult CreateItem(ApiResult body);
    Task<ApiResult> CreateItemAsync(ApiResult body, CancellationToken cancellationToken);
    ApiResult GetItem(string id);
    Task<ApiResult> GetItemAsync(string id, CancellationToken cancellationToken);
    ApiResult UpdateItem(string id, ApiResult body);
    Task<ApiResult> UpdateItemAsync(string id, ApiResult body, CancellationToken cancellationToken);
    void DeleteItem(string id);
    Task DeleteItemAsync(string id, CancellationToken cancellationToken);
    ApiResult GetTemplate();
    Task<ApiResult> GetTemplateAsync(CancellationToken cancellationToken);
}
