/// <summary>
/// Carries building model IDs for one project; IServiceFactory.CreateO accepts it and returns
/// ResponseEnvelope, its base class's generic argument.
/// </summary>
internal sealed class BuildingModelRequest : ProjectCommandBase<ResponseEnvelope>
{
    public long ProjectID;
    public List<long> BuildingModelIds;
}
