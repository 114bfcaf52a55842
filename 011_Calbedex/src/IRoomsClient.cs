using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IRoomsClient
{
    ICollection<ais> GetList(string p0, int? p1, int? p2);

    Task<ICollection<ais>> GetListAsync(string p0, int? p1, int? p2, CancellationToken p3);

    ICollection<ais> UpdateList(string p0, IEnumerable<ais> p1, bool? p2);

    Task<ICollection<ais>> UpdateListAsync(string p0, IEnumerable<ais> p1, bool? p2, CancellationToken p3);

    axr GetDetail(string p0);

    Task<axr> GetDetailAsync(string p0, CancellationToken p1);
}
