using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IProjectClient
{
    ICollection<akg> GetCollection(string p0);

    Task<ICollection<akg>> GetCollectionAsync(string p0, CancellationToken p1);

    ICollection<akg> UpdateCollection(string p0, IEnumerable<akg> p1, bool? p2);

    Task<ICollection<akg>> UpdateCollectionAsync(string p0, IEnumerable<akg> p1, bool? p2, CancellationToken p3);

    axr GetDocument(string p0);

    Task<axr> GetDocumentAsync(string p0, CancellationToken p1);
}
