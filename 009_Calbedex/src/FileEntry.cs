/// <summary>
/// A message about one file of the upload, as UploadProcessor reports it to its listeners: the
/// message, the file's native guid and the kind of message.
/// </summary>
internal sealed partial class FileEntry
{
    public MessageCatalog.IMessage Source;
    public string Label;
    public string Detail;

    public static FileEntry Create(MessageCatalog.IMessage source, string label, string detail)
    {
        return new FileEntry { Source = source, Label = label, Detail = detail };
    }
}
