/// <summary>
/// Request entity pairing one project ID with a list of building model IDs, parameterized by
/// ActionResponse through EntityBase.
/// </summary>
internal sealed class BuildingModelRequest : EntityBase<ActionResponse> {
	public long ProjectID;
	public System.Collections.Generic.List<long> BuildingModelIds;
}
