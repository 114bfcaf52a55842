/*
 * An element holding a single 2D point. Translate, scale and interpolate move that point, and
 * bounds grow to include it. It round-trips through an XML element with one position attribute and
 * an optional id attribute.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

internal sealed class VectorElement : Element2
{
	public Point2D2 Position;

	public VectorElement(Point2D2 position)
	{
		Position = position;
	}

	public override string ToString()
	{
		return StringResolver.ResolveString(-1736912087) + Position.X.ToString() + StringResolver.ResolveString(-1736853839) + Position.Y.ToString();
	}

	public override void Add(Point2D2 offset)
	{
		Position += offset;
	}

	public override void Scale(double factor)
	{
		Position *= factor;
	}

	public override void Interpolate(double amount, Point2D2 target)
	{
		Position = Position.ovy(amount, target);
	}

	public override void Accept(BoundingBox3 box)
	{
		box.Expand(Position);
	}

	public override void CollectReferences(ref List<Point2D2> points, ref List<int> indices, BoundingBox3 box)
	{
	}

	public override XElement ToXml(bool includeId, int precision = 5)
	{
		string text = plr(precision);
		return new XElement(StringResolver.ResolveString(-1736927292), new object[2]
		{
			new XAttribute(StringResolver.ResolveString(-1736872664), Position.ouy(text)),
			includeId ? new XAttribute(StringResolver.ResolveString(-1736906229), plk.ToString()) : null
		});
	}

	[SpecialName]
	public override bool IsEmpty()
	{
		return false;
	}

	internal static VectorElement FromXml(XElement element)
	{
		// Reads the same attribute name that ToXml writes the position to.
		return new VectorElement(Point2D2.owd(element.Attribute(StringResolver.ResolveString(-1736872664)).Value));
	}
}
