/*
 * Project id and building model id list; IVisitor answers this request with a CommandResponse.
 */
using System.Collections.Generic;

internal sealed class ProjectModelsRequest : EntityBase<ResponseContext>
{
    public long ProjectID;
    public List<long> BuildingModelIds;
}
