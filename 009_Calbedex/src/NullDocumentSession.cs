/// <summary>
/// The document session HostBridge hands out where no host document exists: opening, saving and
/// marking it do nothing.
/// </summary>
internal sealed class NullDocumentSession : IDocumentSession
{
    public void Open(MessageCatalog.FormattedMessage message)
    {
    }

    public void SetPath(string path)
    {
    }

    public void Save()
    {
    }

    public void SetDirty(bool dirty)
    {
    }

    public void Dispose()
    {
    }
}
