/// <summary>
/// Index is nullable so that "no position" can be told apart from position zero.
/// </summary>
internal sealed class SelectionState2
{
    public MessageCatalog.IMessage Reference;
    public int? Index;
}
