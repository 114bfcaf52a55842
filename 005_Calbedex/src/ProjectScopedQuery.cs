/// <summary>
/// Query tied to a single project id.
/// </summary>
internal sealed class ProjectScopedQuery : ContractBase<FolderContainer>
{
    public long ProjectID;
}
