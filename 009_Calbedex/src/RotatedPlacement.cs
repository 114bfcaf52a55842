/*
 * An XML element node that records an element id, a position, a rotation and a label. The
 * constructor checks its arguments and throws ArgumentException before it stores anything, so a
 * built instance stays fixed, and ToXml adds the four values to the base element.
 */
using System;
using System.Xml.Linq;

internal sealed class RotatedPlacement : ElementNode
{
	private readonly string elementId;
	private readonly Vector32 position;
	private readonly double rotation;
	private readonly string label;

	public RotatedPlacement(string elementId, Vector32 position, double rotation, string label)
	{
		// Null, empty and all-whitespace ids are all rejected.
		if (string.IsNullOrWhiteSpace(elementId))
		{
			throw new ArgumentException(StringTable.kjf(1874093579));
		}
		if (elementId == Guid.Empty.ToString())
		{
			throw new ArgumentException(StringTable.kjf(1874093531));
		}
		if (!position.IsNonFinite())
		{
			throw new ArgumentException(string.Format(StringTable.kjf(1874093780), StringTable.kjf(1874088733), position));
		}
		// The bounds are inclusive: -360 and 360 pass, while 360.5 or -720 throw.
		if (rotation < -360d || rotation > 360d)
		{
			throw new ArgumentException(StringTable.kjf(1874093717));
		}
		if (string.IsNullOrWhiteSpace(label))
		{
			throw new ArgumentException(StringTable.kjf(1874093553));
		}
		this.elementId = elementId;
		this.position = position;
		this.rotation = rotation;
		this.label = label;
	}

	public override string GetElementName()
	{
		return StringTable.kjf(1874089205);
	}

	/// <summary>
	/// Each value is written as an attribute on the element that the base class builds. The
	/// position goes through its own string conversion, and the double rotation is written in XML
	/// number form.
	/// </summary>
	public override XElement ToXml()
	{
		XElement element = base.ToXml();
		element.SetAttributeValue(StringTable.kjf(1874088152), elementId);
		element.SetAttributeValue(StringTable.kjf(1874088733), position);
		element.SetAttributeValue(StringTable.kjf(1874088324), rotation);
		element.SetAttributeValue(StringTable.kjf(1874100854), label);
		return element;
	}
}
