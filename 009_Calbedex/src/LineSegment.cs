using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

// A straight line between two points.
internal sealed class LineSegment : ShapeBase
{
    public Vector2 StartPoint;
    public Vector2 EndPoint;

    public LineSegment(Vector2 start, Vector2 end, int row, int column, uint? version = null)
    {
        StartPoint = start;
        EndPoint = end;
        Row = row;
        Column = column;
        Version = version;
    }

    public override string ToString()
    {
        return string.Concat(new string[]
        {
            StringTable.kjf(1874177061),
            StartPoint.X.ToString(),
            StringTable.kjf(1874120500),
            StartPoint.Y.ToString(),
            StringTable.kjf(1874120500),
            EndPoint.X.ToString(),
            StringTable.kjf(1874120500),
            EndPoint.Y.ToString()
        });
    }

    public override void WriteElement(Vector2 e)
    {
        StartPoint += e;
        EndPoint += e;
    }

    public override void WriteNumber(double e)
    {
        StartPoint *= e;
        EndPoint *= e;
    }

    public override void InitializeContext(BoundingBox e)
    {
        e.Expand(StartPoint);
        e.Expand(EndPoint);
    }

    public override void RotateAround(double angle, Vector2 center)
    {
        StartPoint = StartPoint.RotatedAround(angle, center);
        EndPoint = EndPoint.RotatedAround(angle, center);
    }

    public override void Tessellate(ref List<Vector2> points, ref List<int> rows, BoundingBox bounds)
    {
        points.Add(StartPoint);
        points.Add(EndPoint);
        // The row is added once per point so rows stays index-aligned with points.
        rows.Add(Row);
        rows.Add(Row);
    }

    /// <summary>
    /// Always false for a line segment, whatever its points.
    /// </summary>
    public override bool IsValid() => false;

    /// <summary>
    /// Element 0 is skipped; elements 1 to 4 are the coordinates parsed with the Cultures.Numbers
    /// format provider, and 5 and 6 are row and column parsed with the current culture. Fewer than
    /// seven elements throw.
    /// </summary>
    public static LineSegment Parse(string[] e)
    {
        return new LineSegment(
            new Vector2(double.Parse(e[1], Cultures.Numbers), double.Parse(e[2], Cultures.Numbers)),
            new Vector2(double.Parse(e[3], Cultures.Numbers), double.Parse(e[4], Cultures.Numbers)),
            int.Parse(e[5]),
            int.Parse(e[6]));
    }

    public override XElement ToXElement(bool e, int o = 5)
    {
        string format = IndentString(o);
        return new XElement(StringTable.kjf(1874173259),
            new XAttribute(StringTable.kjf(1874173248), StartPoint.Format(format)),
            new XAttribute(StringTable.kjf(1874173300), EndPoint.Format(format)),
            new XAttribute(StringTable.kjf(1874176985), Row.ToString()),
            e ? new XAttribute(StringTable.kjf(1874170387), Column.ToString()) : null,
            Version.HasValue ? new XAttribute(StringTable.kjf(1874166379), Version.Value) : null);
    }

    internal static LineSegment FromXml(XElement e, int o)
    {
        int row = 0;
        if (e.Attribute(StringTable.kjf(1874176985)) != null)
        {
            // A missing or unparsable row leaves row at 0 rather than failing.
            int.TryParse(e.Attribute(StringTable.kjf(1874176985)).Value, out row);
        }
        var segment = new LineSegment(
            Vector2.Parse(e.Attribute(StringTable.kjf(1874173248)).Value),
            Vector2.Parse(e.Attribute(StringTable.kjf(1874173300)).Value),
            row,
            o);
        if (e.Attribute(StringTable.kjf(1874166379)) != null)
        {
            // Unlike the row, a malformed version value throws here.
            segment.Version = uint.Parse(e.Attribute(StringTable.kjf(1874166379)).Value);
        }
        return segment;
    }
}
