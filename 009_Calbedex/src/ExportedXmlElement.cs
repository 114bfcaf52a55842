/// <summary>
/// Extends FileReference2 with two integers, a double and optional raw XML, and takes its three
/// element names from StringTable. ToXml and ToXmlWithAttribute both let the base build the element
/// first, then set the same three attributes. The double is formatted with a table format string
/// under the invariant culture, so the output does not depend on the machine's locale. When
/// childXml is set, it is parsed with XElement.Parse on every call, so malformed text throws there
/// and not in the constructor. ToXml adds the child unchanged, while ToXmlWithAttribute renames it
/// before adding it.
/// </summary>
internal sealed class XmlElementWriter : FileReference2
{
	private readonly int firstValue;

	private readonly int secondValue;

	private readonly double numericValue;

	private readonly string childXml;

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetXmlName()
	{
		return StringTable.kjf(1874089104);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetPathElementName()
	{
		return StringTable.kjf(1874089090);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetFileElementName()
	{
		return StringTable.kjf(1874089205);
	}

	public XmlElementWriter(string name, int firstValue, int secondValue, double numericValue, string childXml = null)
		: base(name)
	{
		this.firstValue = firstValue;
		this.secondValue = secondValue;
		this.numericValue = numericValue;
		this.childXml = childXml;
	}

	public override System.Xml.Linq.XElement ToXml(Vector32 origin)
	{
		System.Xml.Linq.XElement element = base.ToXml(origin);
		element.SetAttributeValue(StringTable.kjf(1874089139), firstValue);
		element.SetAttributeValue(StringTable.kjf(1874089127), secondValue);
		element.SetAttributeValue(StringTable.kjf(1874089047), numericValue.ToString(StringTable.kjf(1874089025), System.Globalization.CultureInfo.InvariantCulture));
		if (childXml != null)
		{
			element.Add(System.Xml.Linq.XElement.Parse(childXml));
		}
		return element;
	}

	public override System.Xml.Linq.XElement ToXmlWithAttribute(string value)
	{
		System.Xml.Linq.XElement element = base.ToXmlWithAttribute(value);
		element.SetAttributeValue(StringTable.kjf(1874089139), firstValue);
		element.SetAttributeValue(StringTable.kjf(1874089127), secondValue);
		element.SetAttributeValue(StringTable.kjf(1874089047), numericValue.ToString(StringTable.kjf(1874089025), System.Globalization.CultureInfo.InvariantCulture));
		if (childXml != null)
		{
			System.Xml.Linq.XElement child = System.Xml.Linq.XElement.Parse(childXml);
			child.Name = StringTable.kjf(1874089057);
			element.Add(child);
		}
		return element;
	}
}
