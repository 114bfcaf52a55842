/// <summary>
/// Manifest entry supplying fixed looked-up names for its main and reference elements; the
/// secondary name comes from the base class.
/// </summary>
public sealed class ModelManifestEntry : ManifestEntry
{
    public ModelManifestEntry(string filePath) : base(filePath)
    {
    }

    public override string ElementName()
    {
        return ResourceStringLoader.LookupString(1372563104);
    }

    public override string ReferenceElementName()
    {
        return ResourceStringLoader.LookupString(1372563075);
    }
}
