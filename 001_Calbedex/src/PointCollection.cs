/*
 * Holds an ordered list of 2D points, computes their mean point, and converts them to and from an
 * XML element with one child per point carrying X and Y attributes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

internal sealed class PointCollection
{
    private List<Point2D> points = new List<Point2D>();

    /// <summary>
    /// Stores the given list reference, so later changes through GetPoints show up in the caller's
    /// list and the other way round.
    /// </summary>
    public PointCollection(List<Point2D> points)
    {
        SetPoints(points);
    }

    public PointCollection()
    {
    }

    public PointCollection(Point2D first, Point2D second)
    {
        SetPoints(new List<Point2D>());
        GetPoints().Add(first);
        GetPoints().Add(second);
    }

    public List<Point2D> GetPoints()
    {
        return points;
    }

    private void SetPoints(List<Point2D> value)
    {
        points = value;
    }

    public Point2D Centroid()
    {
        var centroid = new Point2D(0d, 0d);
        foreach (var point in GetPoints())
        {
            centroid.X += point.X;
            centroid.Y += point.Y;
        }
        // Arithmetic mean: points (0,0) and (2,4) sum to (2,4), and dividing by 2 gives (1,2).
        // With no points, 0/0 gives NaN for both coordinates.
        centroid.X /= GetPoints().Count();
        centroid.Y /= GetPoints().Count();
        return centroid;
    }

    public XElement ToXml()
    {
        var root = new XElement(StringResolver.Resolve(539531434));
        foreach (var point in GetPoints())
        {
            var element = new XElement(StringResolver.Resolve(539619149));
            element.SetAttributeValue(StringResolver.Resolve(539616384), point.X);
            element.SetAttributeValue(StringResolver.Resolve(539553107), point.Y);
            root.Add(element);
        }
        return root;
    }

    public static PointCollection FromXml(XElement element)
    {
        return new PointCollection(element.Elements().Select(e =>
        {
            var point = default(Point2D);
            // Every child element is read whatever its name, using the attribute names ToXml
            // writes and the invariant culture; a missing attribute throws NullReferenceException
            // and unparsable text throws FormatException.
            point.X = double.Parse(e.Attribute(StringResolver.Resolve(539616384)).Value, NumberFormatInfo.InvariantInfo);
            point.Y = double.Parse(e.Attribute(StringResolver.Resolve(539553107)).Value, NumberFormatInfo.InvariantInfo);
            return point;
        }).ToList());
    }
}
