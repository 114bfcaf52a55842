/*
 * Builds an XML document with a UTF-8 standalone declaration whose root is the XML of the
 * placement passed to the constructor. Each ApplyChange appends the changed element's XML as a
 * child of that root, so GetDocument returns everything accumulated so far.
 */
using System.Xml.Linq;

internal sealed partial class XmlReportBuilder : IChangeSink
{

    #region Class - Fields
    #region Class - Fields - XDeclaration
    private readonly XDocument xDocument = new(new XDeclaration("1.0", "utf-8", "yes"));
    #endregion
    #region Class - Fields - XElement
    private readonly XElement xElement;
    #endregion
    #endregion
    #region Class - Constructor
    public XmlReportBuilder(RotatedPlacement element)
    {
        xElement = element.ToXml();

        GetDocument().Add(xElement);
    }
    #endregion
    #region Class - Methods
    #region Class - Methods - GetDocument
    public XDocument GetDocument()
    {
        return xDocument;
    }
    #endregion

    #region Class - Methods - ApplyChange
    public void ApplyChange(ElementNode element)
    {
        xElement.Add(element.ToXml());
    }
    #endregion
    #endregion

}
