/// <summary>
/// Resolves an EntityRef for a file ID and numeric revision.
/// </summary>
internal interface IRevisionProvider
{
    EntityRef GetRevision(string fileId, long revision);
}
