using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IEntityClient
{
    Item GetEntity(string id);
    Task<Item> GetEntityAsync(string id, CancellationToken cancellationToken);
}

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IItemsClient
{
    ICollection<JsonDocument> GetItems(string id, int? skip, int? take);
    Task<ICollection<JsonDocument>> GetItemsAsync(string id, int? skip, int? take, CancellationToken cancellationToken);
    ICollection<JsonDocument> UpdateItems(string id, IEnumerable<JsonDocument> body, bool? replace);
    Task<ICollection<JsonDocument>> UpdateItemsAsync(string id, IEnumerable<JsonDocument> body, bool? replace, CancellationToken cancellationToken);
    Item GetItem(string id);
    Task<Item> GetItemAsync(string id, CancellationToken cancellationToken);
}

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IDataClient
{
    ICollection<SiteRef> GetRecords(string id, int? skip, int? take);
    Task<ICollection<SiteRef>> GetRecordsAsync(string id, int? skip, int? take, CancellationToken cancellationToken);
    ICollection<SiteRef> UpdateRecords(string id, IEnumerable<SiteRef> body, bool? replace);
    Task<ICollection<SiteRef>> UpdateRecordsAsync(string id, IEnumerable<SiteRef> body, bool? replace, CancellationToken cancellationToken);
    Item GetRecord(string id);
    Task<Item> GetRecordAsync(string id, CancellationToken cancellationToken);
}
