using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface ISnapshotApiClient
{
    ICollection<ApiObject> GetSnapshots(bool? includeDeleted);
    Task<ICollection<ApiObject>> GetSnapshotsAsync(bool? includeDeleted, CancellationToken cancellationToken);
    ApiObject CreateSnapshot(ApiObject snapshot);
    Task<ApiObject> CreateSnapshotAsync(ApiObject snapshot, CancellationToken cancellationToken);
    ApiObject GetSnapshot(string id);
    Task<ApiObject> GetSnapshotAsync(string id, CancellationToken cancellationToken);
    ApiObject UpdateSnapshot(string id, ApiObject snapshot);
    Task<ApiObject> UpdateSnapshotAsync(string id, ApiObject snapshot, CancellationToken cancellationToken);
    void DeleteSnapshot(string id);
    Task DeleteSnapshotAsync(string id, CancellationToken cancellationToken);
    ApiObject NewSnapshot();
    Task<ApiObject> NewSnapshotAsync(CancellationToken cancellationToken);
}
