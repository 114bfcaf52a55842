using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IRecordsApiClient
{
    ICollection<RecordItem> GetRecordPage(string id, int? skip, int? take);
    Task<ICollection<RecordItem>> GetRecordPageAsync(string id, int? skip, int? take, CancellationToken cancellationToken);
    ICollection<RecordItem> PostRecords(string id, IEnumerable<RecordItem> records, bool? overwrite);
    Task<ICollection<RecordItem>> PostRecordsAsync(string id, IEnumerable<RecordItem> records, bool? overwrite, CancellationToken cancellationToken);
    ApiObject GetRecord(string id);
    Task<ApiObject> GetRecordAsync(string id, CancellationToken cancellationToken);
}
