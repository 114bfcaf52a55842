using System.Collections.Generic;

internal sealed class BuildingModelsRequest : EntityBase<EnumResponse>
{
    public long ProjectID;
    public List<long> BuildingModelIds;
}
