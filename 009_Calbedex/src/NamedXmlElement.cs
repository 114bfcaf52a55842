/*
 * Extends FileReference2 to name its XML element "op" and to add an "ift" attribute that carries
 * Category.
 */
using System.Xml.Linq;

internal sealed class NamedXmlElement : FileReference2
{
    public NamedXmlElement(string path) : base(path) { }
    
    public string Category;
    
    public override XElement ToXml(Vector32 e)
    {
        XElement xElement = base.ToXml(e);
        // A null, empty or whitespace-only Category leaves the attribute off entirely.
        if (!string.IsNullOrWhiteSpace(Category))
        {
            xElement.SetAttributeValue("ift", Category);
        }
        return xElement;
    }

    public override string GetXmlName()
    {
        return "op";
    }
}
