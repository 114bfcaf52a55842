using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IAlertApiClient
{
    ICollection<AlertItem> GetAlerts(string id);
    Task<ICollection<AlertItem>> GetAlertsAsync(string id, CancellationToken cancellationToken);
    ICollection<AlertItem> PostAlerts(string id, IEnumerable<AlertItem> alerts, bool? overwrite);
    Task<ICollection<AlertItem>> PostAlertsAsync(string id, IEnumerable<AlertItem> alerts, bool? overwrite, CancellationToken cancellationToken);
    ApiObject GetAlert(string id);
    Task<ApiObject> GetAlertAsync(string id, CancellationToken cancellationToken);
}
