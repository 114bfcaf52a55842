/*
 * Layout element for a single 2D point that moves, scales, widens bounds, writes itself as text
 * and XML, and is rebuilt from XML. It adds nothing in Collect and IsValid always returns false.
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class PointItem : LayoutElement
{
	public Point2D Position;

	public PointItem(Point2D position)
	{
		Position = position;
	}

	public override string ToString()
	{
		string text = StringResolver.Resolve(539551749);
		return text + Position.X.ToString() + StringResolver.Resolve(539593378) + Position.Y.ToString();
	}

	public override void AddItem(Point2D offset)
	{
		Position += offset;
	}

	public override void SetScale(double factor)
	{
		Position *= factor;
	}

	public override void SetScaleFor(double factor, Point2D origin)
	{
		Position = Position.RotatedAround(factor, origin);
	}

	public override void Initialize(Bounds bounds)
	{
		bounds.Expand(Position);
	}

	public override void Collect(ref List<Point2D> points, ref List<int> indices, Bounds bounds)
	{
	}

	public override XElement ToXml(bool includeIndex, int precision = 5)
	{
		string indent = LayoutElement.Indent(precision);
		// Only the position is written besides the optional index, which is left out when
		// includeIndex is false because XElement skips null content; FromXml reads the position
		// back and does not restore the index.
		return new XElement(StringResolver.Resolve(539530274), new XAttribute(StringResolver.Resolve(539578683), Position.Format(indent)), includeIndex ? new XAttribute(StringResolver.Resolve(539547491), LastIndex.ToString()) : null);
	}

	public override bool IsValid()
	{
		return false;
	}

	internal static PointItem FromXml(XElement element)
	{
		return new PointItem(Point2D.Parse(element.Attribute(StringResolver.Resolve(539578683)).Value));
	}
}
