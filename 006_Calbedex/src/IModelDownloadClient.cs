using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IModelDownloadClient
{
    ModelRecord GetModel(string id);
    Task<ModelRecord> GetModelAsync(string id, CancellationToken cancellationToken);
}
