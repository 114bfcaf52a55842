/// <summary>
/// Names one folder in a project; IServiceFactory.CreateP accepts it and returns FolderResponse,
/// its base's generic argument.
/// </summary>
internal sealed class FolderRequest : ProjectCommandBase<FolderResponse>
{
    public long ProjectID;
    public long FolderID;
}
