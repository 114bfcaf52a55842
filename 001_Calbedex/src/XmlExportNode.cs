/*
 * Is an exported node whose XML comes entirely from the base class and whose element name comes
 * from StringResolver with a fixed id; the constructor also keeps two option flags.
 */
using System.Xml.Linq;

internal sealed class XmlExportNode : ExportedFile
{
    private readonly bool firstOption;
    private readonly bool secondOption;

    public XmlExportNode(string name, bool firstOption = false, bool secondOption = false) : base(name)
    {
        this.firstOption = firstOption;
        this.secondOption = secondOption;
    }

    public override XElement ToPdfXml(Vector3 position)
    {
        return base.ToPdfXml(position);
    }

    public override string CreateElementName()
    {
        return StringResolver.Resolve(539619516);
    }
}
