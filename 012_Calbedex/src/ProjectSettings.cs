/// <summary>
/// Response from IServiceFactory.CreateG with a nullable latest project ID and last-open time.
/// </summary>
internal sealed class ProjectSettings : ResponseBase
{
    public long? LatestProjectID;
    public DateTime? LastLogProjectOpen;
}
