/// <summary>
/// Project-scoped request accepted by IServiceFactory.CreateJ, which returns ProjectResponse.
/// </summary>
internal sealed class ProjectRequestBase : EntityBase<ReportRecord>
{
    public long ProjectID;
}
