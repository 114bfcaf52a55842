using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ApiResult = Item;

[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IDocumentApiClient
{
    ICollection<DocumentRecord> GetDocumentsPage(string projectId, int? offset, int? limit);
    Task<ICollection<DocumentRecord>> GetDocumentsPageAsync(string projectId, int? offset, int? limit, CancellationToken cancellationToken);
    ICollection<DocumentRecord> UpdateDocuments(string projectId, IEnumerable<DocumentRecord> documents, bool? overwrite);
    Task<ICollection<DocumentRecord>> UpdateDocumentsAsync(string projectId, IEnumerable<DocumentRecord> documents, bool? overwrite, CancellationToken cancellationToken);
    ApiResult GetDocumentResult(string projectId);
    Task<ApiResult> GetDocumentResultAsync(string projectId, CancellationToken cancellationToken);
}
