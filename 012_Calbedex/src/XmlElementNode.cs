/*
 * Element node whose element name comes from a resource string; ToXml simply returns the base
 * result.
 */
using System.Xml.Linq;
using XmlNodeBase = ElementNode;

internal sealed class XmlElementNode : XmlNodeBase
{
	public override string GetElementName()
	{
		return ResourceStrings.Get(1900349501);
	}

	public override XElement ToXml()
	{
		return base.ToXml();
	}
}
