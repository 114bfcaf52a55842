/// <summary>
/// A FileReference whose manifest element name and root element name each come from a fixed
/// resolved string.
/// </summary>
public sealed class DisplayInfo : FileReference
{
    [System.Runtime.CompilerServices.SpecialName]
    public override string GetManifestElementName()
    {
        return StringResolver.Resolve(539619502);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetRootElementName()
    {
        return StringResolver.Resolve(539619476);
    }
}
