/// <summary>
/// Project-scoped request that IServiceFactory.CreateD accepts, returning a FolderListing.
/// </summary>
internal sealed class BuildingRequest : EntityBase<FolderTree>
{
    public long ProjectID;
}
