using System.Collections.Generic;

/// <summary>
/// Generic argument fixes the response type the visitor returns for this request.
/// </summary>
internal sealed class ProjectModelsRequest : ApiRequest<CommandResponse>
{
    public long ProjectID;
    public List<long> BuildingModelIds;
}
