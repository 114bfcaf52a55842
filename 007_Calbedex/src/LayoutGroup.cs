/*
 * A sheet element that stores a group name and a list of rectangular segments. Each segment is a
 * 2D box from StartPoint to EndPoint, placed in space by an Offset and two axis vectors.
 * ProjectPoint maps a 3D point into a segment's 2D frame. ToXml writes the group's attributes and
 * then one child element per segment. Segment.FromXml reads a child back, subtracting the given
 * origin from the stored offset, while writing adds origin.Origin to it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

internal sealed class LayoutGroup : SheetElement
{
    public string GroupName;
    /// <summary>
    /// ToXml writes these children in list order.
    /// </summary>
    public List<LayoutGroup.Segment> Segments = new List<LayoutGroup.Segment>();

    /// <summary>
    /// Category and IsVisible are fixed here. displayName becomes Name, while elementName goes to
    /// the base constructor.
    /// </summary>
    public LayoutGroup(string elementId, string elementName, BoundingBox2 bounds, Vector32 location, Vector32 direction, Vector32 upDirection, double? scale, string groupName, string displayName)
        : base(elementId, elementName, bounds, location, direction, upDirection, scale)
    {
        GroupName = groupName;
        Category = ResourceStringLoader.LookupString(1372559817);
        IsVisible = true;
        Name = displayName;
    }

    public override string GetElementType()
    {
        return ResourceStringLoader.LookupString(1372561970);
    }

    /// <summary>
    /// The transformed point has its components rotated: for example, (1,2,3) becomes (2,3,1). The
    /// segment offset is then subtracted. Each coordinate is the projection onto an axis divided by
    /// that axis's squared length, so coordinates are measured in axis lengths. For example, AxisX
    /// (2,0,0) and local (4,0,0) give x = 8/4 = 2. With a zero-length axis, the result is NaN or
    /// infinity instead of an exception.
    /// </summary>
    public Vector2 ProjectPoint(Vector32 point, LayoutGroup.Segment segment)
    {
        Vector32 local = VectorUtils.Transform(point);
        local = new Vector32(local.Y, local.Z, local.X);
        local -= segment.Offset;
        return new Vector2(
            segment.AxisX.DotProduct(local) / segment.AxisX.DotProduct(segment.AxisX),
            segment.AxisY.DotProduct(local) / segment.AxisY.DotProduct(segment.AxisY));
    }

    /// <summary>
    /// Does the same calculation as ProjectPoint, keeping intermediate values in locals, so both
    /// return the same values.
    /// </summary>
    public Vector2 ProjectPointAlt(Vector32 point, LayoutGroup.Segment segment)
    {
        Vector32 local = VectorUtils.Transform(point);
        local = new Vector32(local.Y, local.Z, local.X);
        local -= segment.Offset;
        double x = segment.AxisX.DotProduct(local) / segment.AxisX.DotProduct(segment.AxisX);
        double y = segment.AxisY.DotProduct(local) / segment.AxisY.DotProduct(segment.AxisY);
        return new Vector2(x, y);
    }

    /// <summary>
    /// GroupName goes through the replacement table before it is written. Each segment gets the
    /// same origin, so their offsets share one reference point.
    /// </summary>
    public override XElement ToXml(Vector32 origin)
    {
        XElement element = base.ToXml(origin);
        element.SetAttributeValue(ResourceStringLoader.LookupString(1372559797), ResourceStringLoader.LookupString(1372559781));
        element.SetAttributeValue(ResourceStringLoader.LookupString(1372559762), ReplacementTable.ApplyReplacements(GroupName, ResourceStringLoader.LookupString(1372535153)));
        foreach (LayoutGroup.Segment segment in Segments)
        {
            element.Add(segment.ToXml(origin));
        }
        return element;
    }

    public sealed class Segment
    {
        public string Label;
        public string Name;
        public string Note;
        public bool IsMarked;
        public Vector2 StartPoint;
        public Vector2 EndPoint;
        public Vector32 Offset;
        public Vector32 AxisX;
        public Vector32 AxisY;

        /// <summary>
        /// The area is signed. For example, start (0,0) and end (3,-2) give 3 * -2 = -6, so a
        /// reversed corner order gives a negative area.
        /// </summary>
        public double ComputeArea()
        {
            return (EndPoint.X - StartPoint.X) * (EndPoint.Y - StartPoint.Y);
        }

        /// <summary>
        /// Note and IsMarked are written only when Note is non-blank or IsMarked is true. A missing
        /// marker attribute therefore means unmarked.
        /// </summary>
        public XElement ToXml(Vector32 origin)
        {
            XElement element = new XElement(ResourceStringLoader.LookupString(1372562945));
            element.SetAttributeValue(ResourceStringLoader.LookupString(1372559858), VectorUtils.Format(StartPoint));
            element.SetAttributeValue(ResourceStringLoader.LookupString(1372559864), VectorUtils.Format(EndPoint));
            element.SetAttributeValue(ResourceStringLoader.LookupString(1372533673), ReplacementTable.ApplyReplacements(Name, ResourceStringLoader.LookupString(1372535153)));
            element.SetAttributeValue(ResourceStringLoader.LookupString(1372562942), Label);
            if (!string.IsNullOrWhiteSpace(Note))
            {
                element.SetAttributeValue(ResourceStringLoader.LookupString(1372562712), Note);
            }
            // Offset is stored relative to the origin and is written here in absolute terms.
            element.SetAttributeValue(ResourceStringLoader.LookupString(1372562797), VectorUtils.Format(Offset + origin.Origin));
            element.SetAttributeValue(ResourceStringLoader.LookupString(1372559846), VectorUtils.Format(AxisX));
            element.SetAttributeValue(ResourceStringLoader.LookupString(1372559827), VectorUtils.Format(AxisY));
            if (IsMarked)
            {
                element.SetAttributeValue(ResourceStringLoader.LookupString(1372559832), IsMarked);
            }
            return element;
        }

        public static LayoutGroup.Segment FromXml(XElement element, Vector32 origin)
        {
            // A required attribute that is missing makes .Value throw. A list with too few numbers
            // makes the indexer throw. Extra numbers are ignored.
            List<double> start = ParseNumbers(element.Attribute(ResourceStringLoader.LookupString(1372559858)).Value);
            Vector2 startPoint = new Vector2(start[0], start[1]);

            List<double> end = ParseNumbers(element.Attribute(ResourceStringLoader.LookupString(1372559864)).Value);
            Vector2 endPoint = new Vector2(end[0], end[1]);

            List<double> offset = ParseNumbers(element.Attribute(ResourceStringLoader.LookupString(1372562797)).Value);
            // Subtracting the origin turns the absolute offset written by ToXml back into a
            // relative one.
            Vector32 offsetPoint = new Vector32(offset[0], offset[1], offset[2]) - origin;

            List<double> axisX = ParseNumbers(element.Attribute(ResourceStringLoader.LookupString(1372559846)).Value);
            Vector32 axisXVector = new Vector32(axisX[0], axisX[1], axisX[2]);

            List<double> axisY = ParseNumbers(element.Attribute(ResourceStringLoader.LookupString(1372559827)).Value);
            Vector32 axisYVector = new Vector32(axisY[0], axisY[1], axisY[2]);

            LayoutGroup.Segment segment = new LayoutGroup.Segment();
            // Uses the first attribute if present, otherwise the label attribute that ToXml
            // writes. The second one must exist, or the read throws.
            segment.Label = element.Attribute(ResourceStringLoader.LookupString(1372563216))?.Value ?? element.Attribute(ResourceStringLoader.LookupString(1372562942)).Value;
            segment.Name = element.Attribute(ResourceStringLoader.LookupString(1372533673)).Value;
            // Only the attribute's presence matters, so any value, even false, marks the segment.
            segment.IsMarked = element.Attribute(ResourceStringLoader.LookupString(1372559832)) != null;
            segment.StartPoint = startPoint;
            segment.EndPoint = endPoint;
            segment.Offset = offsetPoint;
            segment.AxisX = axisXVector;
            segment.AxisY = axisYVector;
            return segment;
        }

        /// <summary>
        /// Splits on single spaces, so a doubled space yields an empty entry and double.Parse
        /// throws. Invariant culture means the decimal separator is a dot whatever the machine's
        /// locale.
        /// </summary>
        private static List<double> ParseNumbers(string text)
        {
            return text.Split(' ').Select(value => double.Parse(value, CultureInfo.InvariantCulture)).ToList();
        }
    }
}
