internal sealed partial class FileEntry
{
    public MessageCatalog.IMessage Source;
    public string Label;
    public string Detail;

    /// <summary>
    /// Fills the three public fields from its arguments; they stay writable after creation and null
    /// arguments are stored unchanged.
    /// </summary>
    public static FileEntry Create(MessageCatalog.IMessage source, string label, string detail)
    {
        FileEntry fileEntry = new FileEntry();
        fileEntry.Source = source;
        fileEntry.Label = label;
        fileEntry.Detail = detail;
        return fileEntry;
    }
}
