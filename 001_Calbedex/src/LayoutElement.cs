/*
 * Defines the common base for drawing elements that are read from and written to XML, plus the
 * static text helpers they share. Parse chooses a subclass factory from the element's local name,
 * returning null for non-element nodes or unknown names. Emit memoizes each element's bounds: the
 * first call builds them through the subclass's Initialize, and later calls reuse them until
 * ClearCache or SetCache replaces the cache. Join, JoinItems and Indent produce the
 * comma-separated and prefixed text used when serializing.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Linq;

public abstract class LayoutElement
{
	/// <summary>
	/// Bounds memoized by Emit; null means they must be rebuilt on the next Emit.
	/// </summary>
	private protected Bounds cache;
	public int FirstIndex;
	public int LastIndex;
	public uint? OptionalId;

	public abstract void AddItem(Point2D point);
	public abstract void SetScale(double scale);
	public abstract void SetScaleFor(double scale, Point2D origin);
	public abstract void Initialize(Bounds bounds);
	public abstract void Collect(ref List<Point2D> points, ref List<int> indices, Bounds bounds);
	public abstract XElement ToXml(bool flag, int indent);
	public abstract bool IsValid();

	public void Emit(Bounds bounds)
	{
		if (cache == null)
		{
			cache = new Bounds();
			Initialize(cache);
		}

		// Expanding the caller's bounds lets one Bounds gather the extent of many elements.
		bounds.Expand(cache);
	}

	public void SetCache(Bounds bounds)
	{
		cache = bounds;
	}

	public void ClearCache()
	{
		cache = null;
	}

	public static LayoutElement Parse(XElement element, int indent)
	{
		if (element.NodeType != XmlNodeType.Element)
			return null;

		var name = element.Name.LocalName;
		if (name == null)
			return null;

		if (name == StringResolver.Resolve(539552450))
			return ArcSegment.FromXml(element, indent);
		if (name == StringResolver.Resolve(539552312))
			return ArcShape.FromXml(element, indent);
		if (name == StringResolver.Resolve(539552276))
			return PointItem.FromXml(element);
		if (name == StringResolver.Resolve(539531434))
			return Segment.FromXml(element, indent);
		if (name == StringResolver.Resolve(539552352))
			return CurveItem.FromXml(element);
		if (name == StringResolver.Resolve(539552261))
			return ShapeGroup.FromXml(element, indent);
		if (name == StringResolver.Resolve(539542440))
			return TextLabel.FromXml(element, indent);
		if (name == StringResolver.Resolve(539552374))
			return np.FromXml(element, indent);
		if (name == StringResolver.Resolve(539552363))
			return Outline2.FromXml(element, indent);
		if (name == StringResolver.Resolve(539552525))
			return EmbeddedFile.FromXElement(element);
		if (name == StringResolver.Resolve(539552294))
			return CubicBezier.FromXml(element, indent);

		return null;
	}

	/// <summary>
	/// Items are separated by single commas with none trailing, e.g. 1, 2, 3 gives 1,2,3 and an
	/// empty list gives an empty string.
	/// </summary>
	public static string Join<T>(List<T> items)
	{
		var builder = new StringBuilder();
		var first = true;
		foreach (var item in items)
		{
			if (!first)
				builder.Append(',');
			first = false;
			builder.Append(item.ToString());
		}

		return builder.ToString();
	}

	public static string JoinItems(List<Point2D> points, int indent)
	{
		var builder = new StringBuilder();
		var first = true;
		// The prefix is computed once and passed to every point's Format.
		var prefix = Indent(indent);
		foreach (var point in points)
		{
			if (!first)
				builder.Append(',');
			first = false;
			builder.Append(point.Format(prefix));
		}

		return builder.ToString();
	}

	internal static string Indent(int level)
	{
		// The level sets how many '#' follow the resolved text, e.g. level 3 appends ### and level
		// 0 appends nothing.
		return StringResolver.Resolve(539552338) + new string('#', level);
	}
}
