using System;
using System.Collections.Generic;

internal sealed class ModelBuildingRequest : EntityBase<ResponseContext>
{
	public long ProjectID;

	public List<long> BuildingModelIds;
}
