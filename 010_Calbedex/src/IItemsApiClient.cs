using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IItemsApiClient
{
    ICollection<ApiItem> GetItemPage(string id, int? skip, int? take);
    Task<ICollection<ApiItem>> GetItemPageAsync(string id, int? skip, int? take, CancellationToken cancellationToken);
    ICollection<ApiItem> PostItems(string id, IEnumerable<ApiItem> items, bool? overwrite);
    Task<ICollection<ApiItem>> PostItemsAsync(string id, IEnumerable<ApiItem> items, bool? overwrite, CancellationToken cancellationToken);
    ApiObject GetItem(string id);
    Task<ApiObject> GetItemAsync(string id, CancellationToken cancellationToken);
}
