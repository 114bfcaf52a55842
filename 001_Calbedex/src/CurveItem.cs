/*
 * Layout element for a named curve with a 2D position, an enabled flag and 3D start and end
 * points, which it moves, scales, writes as a delimited string or XML, and rebuilds from either
 * form. FromXml returns a wrapping subtype chosen by an attribute value, never a bare CurveItem.
 * Bounds grow only by the start point, and the item adds nothing in Collect and reports false from
 * IsValid.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

internal class CurveItem : LayoutElement
{
	public string Name;

	public Point2D Position;

	public Vector3 StartPoint;

	public Vector3 EndPoint;

	public bool IsEnabled;

	public CurveItem(string name, Point2D position, bool isEnabled, Vector3 startPoint, Vector3 endPoint, int index)
	{
		Name = name;
		Position = position;
		IsEnabled = isEnabled;
		StartPoint = startPoint;
		EndPoint = endPoint;
		FirstIndex = index;
	}

	public virtual string GetKindName()
	{
		return StringResolver.Resolve(539552352);
	}

	public override string ToString()
	{
		// The flag is written as 1 or 0, which FromStrings reads back with a greater-than-zero
		// test.
		int enabled = IsEnabled ? 1 : 0;
		// Numbers use the invariant culture so they parse the same under any locale; start and end
		// coordinates are joined with a different separator from the one between the other fields.
		string[] obj = new string[21]
		{
			GetKindName(),
			StringResolver.Resolve(539593378),
			Name,
			StringResolver.Resolve(539593378),
			Position.X.ToString(Cultures.Invariant),
			StringResolver.Resolve(539593378),
			Position.Y.ToString(Cultures.Invariant),
			StringResolver.Resolve(539593378),
			enabled.ToString(),
			StringResolver.Resolve(539593378),
			StartPoint.X.ToString(Cultures.Invariant),
			StringResolver.Resolve(539574497),
			StartPoint.Y.ToString(Cultures.Invariant),
			StringResolver.Resolve(539574497),
			StartPoint.Z.ToString(Cultures.Invariant),
			StringResolver.Resolve(539593378),
			EndPoint.X.ToString(Cultures.Invariant),
			StringResolver.Resolve(539574497),
			EndPoint.Y.ToString(Cultures.Invariant),
			StringResolver.Resolve(539574497),
			EndPoint.Z.ToString(Cultures.Invariant)
		};
		return string.Concat(obj);
	}

	/// <summary>
	/// Both points' XY move; the position stays where it is.
	/// </summary>
	public override void AddItem(Point2D offset)
	{
		StartPoint.XY += offset;
		EndPoint.XY += offset;
	}

	/// <summary>
	/// Scaling about zero changes both points, including Z, and the position.
	/// </summary>
	public override void SetScale(double factor)
	{
		StartPoint *= factor;
		EndPoint *= factor;
		Position *= factor;
	}

	public override void SetScaleFor(double factor, Point2D origin)
	{
		// Only the XY parts go through RotatedAround with the factor and origin; Z and Position
		// stay unchanged.
		StartPoint.XY = StartPoint.XY.RotatedAround(factor, origin);
		EndPoint.XY = EndPoint.XY.RotatedAround(factor, origin);
	}

	public override void Initialize(Bounds bounds)
	{
		// Only the start point's XY widens the bounds; the end point and Position do not.
		bounds.Expand(StartPoint.XY);
	}

	public override void Collect(ref List<Point2D> points, ref List<int> indices, Bounds bounds)
	{
	}

	public override bool IsValid()
	{
		return false;
	}

	public static CurveItem FromStrings(string[] values)
	{
		// values needs at least eleven entries, with entry 0 unused here; the index is a hash of
		// the text of position X and Y, start X and Y and end X, masked with 15790320, so the same
		// text always gives the same index.
		int index = HashUtil2.ComputeHash(values[2] + values[3] + values[5] + values[6] + values[8]) & 15790320;
		// Position is parsed as float and both points as double; a zero or negative enabled value
		// gives false.
		return new CurveItem(values[1], new Point2D(float.Parse(values[2], Cultures.Invariant), float.Parse(values[3], Cultures.Invariant)), int.Parse(values[4]) > 0, new Vector3(double.Parse(values[5], Cultures.Invariant), double.Parse(values[6], Cultures.Invariant), double.Parse(values[7], Cultures.Invariant)), new Vector3(double.Parse(values[8], Cultures.Invariant), double.Parse(values[9], Cultures.Invariant), double.Parse(values[10], Cultures.Invariant)), index);
	}

	public override XElement ToXml(bool includeIndex, int precision = 5)
	{
		string indent = LayoutElement.Indent(precision);
		// XElement ignores null content, so the index attribute appears only when includeIndex is
		// true.
		return new XElement(StringResolver.Resolve(539553570), new XAttribute(StringResolver.Resolve(539553555), Name), new XAttribute(StringResolver.Resolve(539622466), StartPoint.ToString2(indent)), new XAttribute(StringResolver.Resolve(539553542), EndPoint.ToString2(indent)), new XAttribute(StringResolver.Resolve(539561489), Position.Format(indent)), new XAttribute(StringResolver.Resolve(539553657), IsEnabled.ToString()), includeIndex ? new XAttribute(StringResolver.Resolve(539547491), LastIndex.ToString()) : null);
	}

	internal static CurveItem FromXml(XElement element)
	{
		// This item is built with index 0 and only serves as the source of the wrapper returned
		// below.
		CurveItem item = new CurveItem(element.Attribute(StringResolver.Resolve(539553555)).Value, Point2D.Parse(element.Attribute(StringResolver.Resolve(539561489)).Value), bool.Parse(element.Attribute(StringResolver.Resolve(539553657)).Value), Vector3.Parse(element.Attribute(StringResolver.Resolve(539622466)).Value), Vector3.Parse(element.Attribute(StringResolver.Resolve(539553542)).Value), 0);
		string kind = element.Attribute(StringResolver.Resolve(539553570)).Value;
		if (kind == StringResolver.Resolve(539553643))
		{
			return new ItemDisplayInfo(item);
		}
		if (kind == StringResolver.Resolve(539551956))
		{
			return new RegionItem(item);
		}
		// Any other attribute value throws, with that value in the message.
		throw new ArgumentException(StringResolver.Resolve(539553630) + element.Attribute(StringResolver.Resolve(539553570)).Value + StringResolver.Resolve(539601849));
	}
}
