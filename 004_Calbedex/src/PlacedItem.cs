/*
 * Geometry element for a named item with a 2D position, a mirror flag, and start and end 3D
 * points. It can round-trip through a delimited text form and through XML. ToString writes the
 * fields in the order Parse reads them back, with parts[0] holding the kind name. FromXml wraps
 * the parsed item in one of two subclasses, chosen by an attribute. The transform overrides change
 * only some of the points.
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal class PlacedItem : Element2
{
	public string Name;

	public Point2D3 Position;

	public Vector3 StartPoint;

	public Vector3 EndPoint;

	public bool IsMirrored;

	public PlacedItem(string name, Point2D3 axis, bool isInverted, Vector3 point, Vector3 axisDirection, int invId)
	{
		Name = name;
		Position = axis;
		IsMirrored = isInverted;
		StartPoint = point;
		EndPoint = axisDirection;
		// invId is stored in the inherited sqa field; FromXml passes 0.
		sqa = invId;
	}

	public virtual string GetKindName()
	{
		return StringTable.qlt(-1170412662);
	}

	public override string ToString()
	{
		string[] obj = new string[21]
		{
			GetKindName(),
			StringTable.qlt(-1170372156),
			Name,
			StringTable.qlt(-1170372156),
			Position.X.ToString((System.IFormatProvider)Formats.eqt),
			StringTable.qlt(-1170372156),
			Position.Y.ToString((System.IFormatProvider)Formats.eqt),
			StringTable.qlt(-1170372156),
			(IsMirrored ? 1 : 0).ToString(),
			StringTable.qlt(-1170372156),
			StartPoint.X.ToString((System.IFormatProvider)Formats.eqt),
			StringTable.qlt(-1170375431),
			StartPoint.Y.ToString((System.IFormatProvider)Formats.eqt),
			StringTable.qlt(-1170375431),
			StartPoint.Z.ToString((System.IFormatProvider)Formats.eqt),
			StringTable.qlt(-1170372156),
			EndPoint.X.ToString((System.IFormatProvider)Formats.eqt),
			StringTable.qlt(-1170375431),
			EndPoint.Y.ToString((System.IFormatProvider)Formats.eqt),
			StringTable.qlt(-1170375431),
			EndPoint.Z.ToString((System.IFormatProvider)Formats.eqt)
		};
		return string.Concat(obj);
	}

	public override void Translate(Point2D3 pointOffset)
	{
		// Only the start point moves; Position and EndPoint keep their values.
		StartPoint.uvo += pointOffset;
	}

	public override void Scale(double scaleFactor)
	{
		// EndPoint is left unscaled, unlike StartPoint and Position.
		StartPoint *= scaleFactor;
		Position *= scaleFactor;
	}

	public override void RotateAround(double zAngle, Point2D3 origin)
	{
		// Position is not rotated; only the start and end points turn about origin.
		StartPoint.uvo = StartPoint.uvo.RotatedAround(zAngle, origin);
		EndPoint.uvo = EndPoint.uvo.RotatedAround(zAngle, origin);
	}

	public override void Accept(BoundingBox2 writer)
	{
		// Only the start point grows the bounds.
		writer.Expand(StartPoint.uvo);
	}

	public override void CollectGeometry(ref List<Point2D3> points, ref List<int> invIds, BoundingBox2 reader)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsComposite()
	{
		return false;
	}

	public static PlacedItem Parse(string[] parts)
	{
		// parts[0] is not read here. The 0xF0F0F0 mask keeps the high nibble of each of the low
		// three bytes, so a hash of 0x12345678 gives 0x305070.
		int invId = bef.ComputeHash(parts[2] + parts[3] + parts[5] + parts[6] + parts[8]) & 0xF0F0F0;
		// Position goes through float.Parse, so its coordinates keep only single precision. Any
		// integer above zero sets the mirror flag, and that integer is parsed with the current
		// culture.
		return new PlacedItem(parts[1], new Point2D3((double)float.Parse(parts[2], (System.IFormatProvider)Formats.eqt), (double)float.Parse(parts[3], (System.IFormatProvider)Formats.eqt)), int.Parse(parts[4]) > 0, new Vector3(double.Parse(parts[5], (System.IFormatProvider)Formats.eqt), double.Parse(parts[6], (System.IFormatProvider)Formats.eqt), double.Parse(parts[7], (System.IFormatProvider)Formats.eqt)), new Vector3(double.Parse(parts[8], (System.IFormatProvider)Formats.eqt), double.Parse(parts[9], (System.IFormatProvider)Formats.eqt), double.Parse(parts[10], (System.IFormatProvider)Formats.eqt)), invId);
	}

	public override XElement ToXElement(bool writeLog, int digitCnt = 5)
	{
		string format = Element2.IndentString(digitCnt);
		// When writeLog is false, the last item is null, which XElement skips, so no log attribute
		// is written.
		return new XElement(StringTable.qlt(-1170412293), new object[]
		{
			new XAttribute(StringTable.qlt(-1170412340), Name),
			new XAttribute(StringTable.qlt(-1170401811), StartPoint.Format(format)),
			new XAttribute(StringTable.qlt(-1170412321), EndPoint.Format(format)),
			new XAttribute(StringTable.qlt(-1170399216), Position.Format(format)),
			new XAttribute(StringTable.qlt(-1170412334), IsMirrored.ToString()),
			writeLog ? new XAttribute(StringTable.qlt(-1170418461), sqb.ToString()) : null
		});
	}

	internal static PlacedItem FromXml(XElement element)
	{
		PlacedItem item = new PlacedItem(element.Attribute(StringTable.qlt(-1170412340)).Value, Point2D3.Parse(element.Attribute(StringTable.qlt(-1170399216)).Value), bool.Parse(element.Attribute(StringTable.qlt(-1170412334)).Value), Vector3.Parse(element.Attribute(StringTable.qlt(-1170401811)).Value), Vector3.Parse(element.Attribute(StringTable.qlt(-1170412321)).Value), 0);
		// The wrapper type comes from an attribute keyed by the same table string as the element
		// name. A missing attribute throws NullReferenceException, and an unknown value throws
		// ArgumentException.
		string value = element.Attribute(StringTable.qlt(-1170412293)).Value;
		if (value == StringTable.qlt(-1170411740))
		{
			return new WrappedItem(item);
		}
		if (value == StringTable.qlt(-1170412049))
		{
			return new WrappedItemAlt(item);
		}
		throw new System.ArgumentException(StringTable.qlt(-1170411721) + element.Attribute(StringTable.qlt(-1170412293)).Value + StringTable.qlt(-1170367559));
	}
}
