/// <summary>
/// Bundles a document reference, a display name and an identifier in public mutable fields; Create
/// fills all three on a new instance without checking them.
/// </summary>
internal sealed class FileMapping
{
    public ErrorCatalog.DocumentRef Document;
    public string DisplayName;
    public string Identifier;

    public static FileMapping Create(ErrorCatalog.DocumentRef document, string displayName, string identifier)
    {
        FileMapping fileMapping = new FileMapping();
        fileMapping.Document = document;
        fileMapping.DisplayName = displayName;
        fileMapping.Identifier = identifier;
        return fileMapping;
    }
}
