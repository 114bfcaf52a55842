/// <summary>
/// Project and folder ids for a request that IVisitor answers with a FolderModelsResponse.
/// </summary>
internal sealed class FolderModelsRequest : EntityBase<DrawingRecord>
{
    public long ProjectID;
    public long FolderID;
}
