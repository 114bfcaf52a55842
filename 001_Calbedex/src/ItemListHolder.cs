/// <summary>
/// Holds a list of FileUploadHandler objects. Subclasses set it through SetItems, and ReadItems
/// hands out the stored reference, which is null until it is set.
/// </summary>
internal abstract class ItemListHolder
{
    private System.Collections.Generic.List<FileUploadHandler> items;

    protected System.Collections.Generic.List<FileUploadHandler> GetItems()
    {
        return items;
    }

    protected void SetItems(System.Collections.Generic.List<FileUploadHandler> value)
    {
        items = value;
    }

    public System.Collections.Generic.List<FileUploadHandler> ReadItems()
    {
        return GetItems();
    }
}
