/// <summary>
/// Keeps the GUID of the given data together with the article record, user and label, each taken at
/// construction and returned unchanged by its getter; the data object itself is not stored.
/// </summary>
internal sealed class SourceDescriptor(Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData data, ArticleRecord article, ICalbedexUser user, string label)
{
    private readonly string sourceGuid = data.Guid;

    private readonly ArticleRecord sourceProvider = article;

    private readonly ICalbedexUser sourceContext = user;

    private readonly string sourceLabel = label;

    public string GetGuid()
    {
        return sourceGuid;
    }

    public ArticleRecord GetProvider()
    {
        return sourceProvider;
    }

    public ICalbedexUser GetContext()
    {
        return sourceContext;
    }

    public string GetLabel()
    {
        return sourceLabel;
    }
}
