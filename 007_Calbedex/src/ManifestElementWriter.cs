/*
 * HashedFileElement that only supplies a looked-up XML namespace; ToXml returns the base element
 * unchanged.
 */
using System.Xml.Linq;

internal sealed class ManifestElementWriter : HashedFileElement
{
    public override string Xmlns => ResourceStringLoader.LookupString(1372562240);

    public override XElement ToXml()
    {
        var root = base.ToXml();
        return root;
    }
}
