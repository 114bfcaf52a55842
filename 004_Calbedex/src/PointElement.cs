/*
 * Geometry element for a single 2D point. It moves, scales and rotates that point in place and
 * adds it to bounds. It serializes to one XML element with a point attribute and an optional log
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class PointElement : Element2
{
	public Point2D3 Point;

	public PointElement(Point2D3 position)
	{
		Point = position;
	}

	public override string ToString()
	{
		// These coordinates use the current culture, unlike the XML form, which uses the format
		// string from Element2.IndentString.
		return StringTable.qlt(-1170412512) + Point.X.ToString() + StringTable.qlt(-1170372156) + Point.Y.ToString();
	}

	public override void Translate(Point2D3 pointOffset)
	{
		Point += pointOffset;
	}

	public override void Scale(double scaleFactor)
	{
		Point *= scaleFactor;
	}

	public override void RotateAround(double zAngle, Point2D3 origin)
	{
		Point = Point.RotatedAround(zAngle, origin);
	}

	public override void Accept(BoundingBox2 writer)
	{
		writer.Expand(Point);
	}

	public override void CollectGeometry(ref List<Point2D3> points, ref List<int> invIds, BoundingBox2 reader)
	{
	}

	public override XElement ToXElement(bool writeLog, int digitCnt = 5)
	{
		string format = Element2.IndentString(digitCnt);
		return new XElement(StringTable.qlt(-1170434720), new object[2]
		{
			new XAttribute(StringTable.qlt(-1170436826), Point.Format(format)),
			writeLog ? new XAttribute(StringTable.qlt(-1170418461), sqb.ToString()) : null
		});
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsComposite()
	{
		return false;
	}

	internal static PointElement FromXml(XElement element)
	{
		// Only the point is read back; any log attribute is ignored.
		return new PointElement(Point2D3.Parse(element.Attribute(StringTable.qlt(-1170436826)).Value));
	}
}
