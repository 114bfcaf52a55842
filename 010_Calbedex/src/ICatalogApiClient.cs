using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface ICatalogApiClient
{
    ICollection<CatalogItem> GetCatalogPage(string id, int? skip, int? take);
    Task<ICollection<CatalogItem>> GetCatalogPageAsync(string id, int? skip, int? take, CancellationToken cancellationToken);
    ICollection<CatalogItem> PostCatalog(string id, IEnumerable<CatalogItem> items, bool? overwrite);
    Task<ICollection<CatalogItem>> PostCatalogAsync(string id, IEnumerable<CatalogItem> items, bool? overwrite, CancellationToken cancellationToken);
    ICollection<CatalogItem> DeleteCatalogItems(string id, IEnumerable<string> itemIds);
    Task<ICollection<CatalogItem>> DeleteCatalogItemsAsync(string id, IEnumerable<string> itemIds, CancellationToken cancellationToken);
    ApiObject GetCatalogItem(string id);
    Task<ApiObject> GetCatalogItemAsync(string id, CancellationToken cancellationToken);
}
