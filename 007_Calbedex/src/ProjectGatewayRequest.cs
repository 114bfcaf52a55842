using System;
using System.Collections.Generic;

/// <summary>
/// Request for a project's folder list; the entity type parameter names the response type.
/// </summary>
internal sealed class ProjectGatewayRequest : EntityBase<FolderListResponse>
{
    public long ProjectID;
}
