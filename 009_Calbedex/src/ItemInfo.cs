/// <summary>
/// Mutable holder of an item's label, source, description, payload and flags; it starts visible.
/// </summary>
internal sealed class ItemInfo
{
    public string Label;
    public DataTypeDescriptor Source;
    public string Description;
    public bool IsEnabled;
    public bool IsHidden;
    public object Payload;
    public bool IsVisible = true;
}
