/*
 * Describes a text marker shape with a label, a 2D position, a rotation, an alignment and a 3D
 * start and end point. Its move and rotate transforms change only the XY of start and end, and its
 * bounds cover those two points alone. ToString writes a tagged line joined by separators, which
 * FromStrings reads back from already split parts. ToXElement writes attributes that FromXml reads
 * back. Both readers throw on missing or malformed values.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class MarkerElement : ShapeBase
{
	public enum Alignment
	{
		Left,
		Right,
		Center,
		Baseline
	}

	public string label;

	public Vector2 position;

	public double rotation;

	public Alignment kind;

	public Vector32 start;

	public Vector32 end;

	public MarkerElement(string label, Vector2 position, double rotation, Alignment kind, Vector32 start, Vector32 end, int row)
	{
		this.label = label;
		this.position = position;
		this.rotation = rotation;
		this.kind = kind;
		this.start = start;
		this.end = end;
		Row = row;
	}

	public override string ToString()
	{
		// The field separator sits between fields and the coordinate separator between the three
		// coordinates of each point, giving twelve values counting the leading tag.
		string fieldSeparator = StringTable.Get(1874120500);
		string coordinateSeparator = StringTable.Get(1874082313);
		return string.Concat(new string[22]
		{
			StringTable.Get(1874175937),
			label,
			fieldSeparator,
			position.X.ToString(),
			fieldSeparator,
			position.Y.ToString(),
			fieldSeparator,
			rotation.ToString(),
			fieldSeparator,
			kind.ToString(),
			fieldSeparator,
			start.X.ToString(),
			coordinateSeparator,
			start.Y.ToString(),
			coordinateSeparator,
			start.Z.ToString(),
			fieldSeparator,
			end.X.ToString(),
			coordinateSeparator,
			end.Y.ToString(),
			coordinateSeparator,
			end.Z.ToString()
		});
	}

	public override void WriteElement(Vector2 offset)
	{
		// Only the XY part is shifted; Z keeps its value.
		start.XY = start.XY + offset;
		end.XY = end.XY + offset;
	}

	public override void WriteNumber(double factor)
	{
		start *= factor;
		end *= factor;
		position *= (float)factor;
		// Rotation is an angle, which uniform scaling keeps.
	}

	public override void RotateAround(double angle, Vector2 center)
	{
		// Only the XY of both points is rotated; the rotation field is not changed.
		start.XY = start.XY.RotatedAround(angle, center);
		end.XY = end.XY.RotatedAround(angle, center);
	}

	public override void InitializeContext(BoundingBox bounds)
	{
		bounds.Expand(start.XY);
		bounds.Expand(end.XY);
	}

	public override void Tessellate(ref List<Vector2> points, ref List<int> indices, BoundingBox bounds)
	{
	}

	public override bool IsValid()
	{
		return false;
	}

	public static MarkerElement FromStrings(string[] parts)
	{
		// Expects at least twelve parts in ToString's order: the label at 1, position at 2 and 3,
		// rotation at 4, the alignment name at 5, start at 6 to 8 and end at 9 to 11, with index 0
		// skipped. The row is a masked hash of the raw start.X, start.Y, start.Z and end.X text,
		// so the same text always gives the same row.
		int row = StringHasher.ComputeHash(parts[6] + parts[7] + parts[8] + parts[9]) & 0xF0F0F0;
		// Alignment names are parsed case-sensitively, and unknown names or non-numeric text
		// throw.
		return new MarkerElement(parts[1], new Vector2(double.Parse(parts[2], Cultures.Invariant), double.Parse(parts[3], Cultures.Invariant)), double.Parse(parts[4], Cultures.Invariant), (Alignment)Enum.Parse(typeof(Alignment), parts[5]), new Vector32(double.Parse(parts[6], Cultures.Invariant), double.Parse(parts[7], Cultures.Invariant), double.Parse(parts[8], Cultures.Invariant)), new Vector32(double.Parse(parts[9], Cultures.Invariant), double.Parse(parts[10], Cultures.Invariant), double.Parse(parts[11], Cultures.Invariant)), row);
	}

	public override XElement ToXElement(bool includeColumn, int precision = 5)
	{
		// The precision sets the number format for the points. The column attribute is written
		// only when asked for, and XElement ignores the null left in its place otherwise.
		string format = ShapeBase.IndentString(precision);
		return new XElement((XName)StringTable.Get(1874177309), new object[7]
		{
			new XAttribute((XName)StringTable.Get(1874175989), label),
			new XAttribute((XName)StringTable.Get(1874173248), start.Format(format)),
			new XAttribute((XName)StringTable.Get(1874173300), end.Format(format)),
			new XAttribute((XName)StringTable.Get(1874093792), position.Format(format)),
			new XAttribute((XName)StringTable.Get(1874175978), rotation.ToString(Cultures.Invariant)),
			new XAttribute((XName)StringTable.Get(1874176362), kind.ToString()),
			includeColumn ? new XAttribute((XName)StringTable.Get(1874170387), Column.ToString()) : null
		});
	}

	internal static MarkerElement FromXml(XElement element, int version)
	{
		// Reads the same six attributes that ToXElement writes. Any missing attribute throws, the
		// column is not read, and the row starts at 0.
		string text = element.Attribute((XName)StringTable.Get(1874175989)).Value;
		Vector2 point = Vector2.Parse(element.Attribute((XName)StringTable.Get(1874093792)).Value);
		double angle = double.Parse(element.Attribute((XName)StringTable.Get(1874175978)).Value, Cultures.Invariant);
		Alignment alignment = (Alignment)Enum.Parse(typeof(Alignment), element.Attribute((XName)StringTable.Get(1874176362)).Value);
		Vector32 first = Vector32.Parse(element.Attribute((XName)StringTable.Get(1874173248)).Value);
		Vector32 second = Vector32.Parse(element.Attribute((XName)StringTable.Get(1874173300)).Value);
		return new MarkerElement(text, point, angle, alignment, first, second, 0);
	}
}
