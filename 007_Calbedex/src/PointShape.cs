/*
 * Models a drawing element that is a single point: each transform acts on the Point field, the
 * point grows a bounding box, and it reads and writes an XML element holding the formatted
 * coordinates plus, on request, the index.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class PointShape : ElementBase
{
    public PointShape(Vector2 location)
    {
        this.Point = location;
    }

    public override string ToString()
    {
        return ResourceStringLoader.LookupString(1372478603) + this.Point.X.ToString() + ResourceStringLoader.LookupString(1372535064) + this.Point.Y.ToString();
    }

    public override void AddPoint(Vector2 offset)
    {
        this.Point += offset;
    }

    public override void SetScale(double scale)
    {
        // Multiplying the coordinates scales about the origin, not about the shape's own position.
        this.Point *= scale;
    }

    public override void RotateAround(double angle, Vector2 center)
    {
        this.Point = this.Point.RotatedAround(angle, center);
    }

    public override void InitStyle(BoundingBox2 box)
    {
        box.Expand(this.Point);
    }

    /// <summary>
    /// Adds no polyline data, which matches HasContent returning false.
    /// </summary>
    public override void Collect(ref List<Vector2> polyLines, ref List<int> lineTypes, BoundingBox2 box)
    {
    }

    public override XElement ToXml(bool includeID, int precision = 5)
    {
        string text = ElementBase.HashPrefix(precision);
        return new XElement((XName)ResourceStringLoader.LookupString(1372464447), new object[]
        {
            new XAttribute((XName)ResourceStringLoader.LookupString(1372470754), this.Point.Format(text)),
            includeID ? new XAttribute((XName)ResourceStringLoader.LookupString(1372481478), this.index.ToString()) : null
        });
    }

    public override bool HasContent
    {
        get
        {
            return false;
        }
    }

    internal static PointShape FromXml(XElement xml)
    {
        // Only the coordinates are read back. The index is not restored, and a missing attribute
        // makes .Value throw a NullReferenceException.
        return new PointShape(Vector2.Parse(xml.Attribute((XName)ResourceStringLoader.LookupString(1372470754)).Value));
    }

    public Vector2 Point;
}
