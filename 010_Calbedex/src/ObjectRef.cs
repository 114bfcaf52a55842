/// <summary>
/// Points to a message item, with an optional integer id that may be null.
/// </summary>
internal sealed class ObjectRef
{
    public MessageCatalog.IMessage Item;
    public int? Id;
}
