/// <summary>
/// Carries a project id; IVisitor answers this request with a LanguageEntry.
/// </summary>
internal sealed class ProjectRequest : ApiRequest<LanguageEntry>
{
    public long ProjectID;
}
