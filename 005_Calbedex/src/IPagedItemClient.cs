using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IPagedItemClient
{
    ICollection<PagedItem> GetPagedItems(string id, int? page, int? pageSize);
    Task<ICollection<PagedItem>> GetPagedItemsAsync(string id, int? page, int? pageSize, CancellationToken cancellationToken);
    ICollection<PagedItem> UpdateItems(string id, IEnumerable<PagedItem> body, bool? isLastBatch);
    Task<ICollection<PagedItem>> UpdateItemsAsync(string id, IEnumerable<PagedItem> body, bool? isLastBatch, CancellationToken cancellationToken);
    ApiResult GetItemById(string id);
    Task<ApiResult> GetItemByIdAsync(string id, CancellationToken cancellationToken);
}
