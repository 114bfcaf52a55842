using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IAttributeClient
{
    ICollection<AttributeItem> GetAttributes(string id);
    Task<ICollection<AttributeItem>> GetAttributesAsync(string id, CancellationToken cancellationToken);
    ICollection<AttributeItem> UpdateAttributes(string id, IEnumerable<AttributeItem> body, bool? replace);
    Task<ICollection<AttributeItem>> UpdateAttributesAsync(string id, IEnumerable<AttributeItem> body, bool? replace, CancellationToken cancellationToken);
    ApiResult GetAttributeItem(string id);
    Task<ApiResult> GetAttributeItemAsync(string id, CancellationToken cancellationToken);
}
