/*
 * Adds nothing to its base element: it reports its own element name and returns the base class's
 * XML from ToXml unchanged.
 */
using System.Xml.Linq;

internal sealed class ElementWrapper : HashedFileElement
{
    public ElementWrapper(string path) : base(path) { }

    #region Class - Override Methods

    #region Class - Override Methods - GetElementName
    public override string GetElementName()
    {
        return "";
    }
    #endregion

    #region Class - Override Methods - ToXml
    public override XElement ToXml()
    {
        XElement xelement = base.ToXml();

        return xelement;
    }
    #endregion
    #endregion
}
