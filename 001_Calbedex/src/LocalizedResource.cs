/// <summary>
/// Supplies the manifest and root element names for a file reference, each looked up through
/// StringResolver.
/// </summary>
public sealed class LocalizedResource : FileReference
{
    public override string GetManifestElementName()
    {
        return StringResolver.Resolve(539619591);
    }

    public override string GetRootElementName()
    {
        return StringResolver.Resolve(539619690);
    }
}
