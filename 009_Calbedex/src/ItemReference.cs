/// <summary>
/// Mutable holder pairing a numeric item id with a string label; the label stays null until
/// SetItemLabel is called.
/// </summary>
public sealed class ItemReference
{
    private long _id;
    private string? _trackingGuid;

    public long GetItemId()
    {
        return _id;
    }
    public void SetItemId(long id)
    {
        _id = id;
    }

    public string GetItemLabel()
    {
        return _trackingGuid;
    }
    public void SetItemLabel(string id)
    {
        _trackingGuid = id;
    }
}
