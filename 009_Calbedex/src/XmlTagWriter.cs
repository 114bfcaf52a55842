/*
 * A HashedFileElement built from a path that only sets its element name and leaves serialization
 * to the base class.
 */
using System.Xml.Linq;

internal sealed class XmlTagWriter : HashedFileElement
{
	public XmlTagWriter(string path) : base(path)
	{
	}

	public override string GetElementName()
	{
		return StringTable.kjf(1874096085);
	}

	public override XElement ToXml()
	{
		return base.ToXml();
	}
}
