using System.Threading;
using System.Threading.Tasks;

[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IRecordClient
{
    ProjectInfo GetRecord(string id);

    Task<ProjectInfo> GetRecordAsync(string id, CancellationToken cancellationToken);
}
