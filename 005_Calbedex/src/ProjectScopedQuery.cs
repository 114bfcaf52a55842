/// <summary>
/// Entity over FolderContainer, scoped by a numeric project id field.
/// </summary>
internal sealed class ProjectScopedQuery : EntityBase<FolderContainer>
{
    public long ProjectID;
}
