/// <summary>
/// Mutable holder for a token id, a version number and an address.
/// </summary>
public sealed class RemoteResource
{
    public long TokenId { get; set; }

    public long Version { get; set; }

    public string Address { get; set; }
}
