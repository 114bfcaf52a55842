/*
 * Represents a locked drawing panel made of rectangular cells, projects model points into a cell's
 * own 2D frame, and writes the panel and its cells out as XML. Each cell holds an offset and two
 * axes. Projection converts feet to meters, reorders the components and divides by the axis
 * lengths. ToPdfXml emits the base element with one child per cell, and Cell.FromXElement reads
 * that child form back.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

internal sealed class Panel : DrawingElement
{
    public string Caption;
    /// <summary>
    /// Written out in list order, one child element per cell.
    /// </summary>
    public List<Cell> Segments = new List<Cell>();

    public Panel(string name, string id, Bounds bounds, Vector3 position, Vector3 direction, Vector3 up, double? scale, string caption, string tag)
        : base(name, id, bounds, position, direction, up, scale)
    {
        Caption = caption;
        Description = StringResolver.Resolve(539619360);
        Locked = true;
        Tag = tag;
    }

    public override string CreateElementName()
    {
        return StringResolver.Resolve(539622557);
    }

    public Point2D ProjectToFrame(Vector3 point, Cell cell)
    {
        // Converts from feet, then reorders the components to (Y, Z, X) before the cell offset is
        // subtracted.
        var xyz = GeometryHelpers.FeetToMeters(point);
        xyz = new Vector3(xyz.Y, xyz.Z, xyz.X);

        xyz -= cell.Offset;
        // Dividing each dot product by the axis's squared length gives the coordinate in multiples
        // of that axis, so the axes need not be unit length; with AxisU (2,0,0) and a point 4
        // along X, u = 8 / 4 = 2. A zero-length axis yields NaN or infinity.
        return new Point2D(cell.AxisU.Dot(xyz) / cell.AxisU.Dot(cell.AxisU), cell.AxisV.Dot(xyz) / cell.AxisV.Dot(cell.AxisV));
    }

    /// <summary>
    /// Gives the same coordinates as ProjectToFrame, by the same steps.
    /// </summary>
    public Point2D ProjectSwapped(Vector3 point, Cell cell)
    {
        double y;
        var xyz = GeometryHelpers.FeetToMeters(point);
        xyz = new Vector3(xyz.Y, xyz.Z, xyz.X);

        xyz -= cell.Offset;
        var x = cell.AxisU.Dot(xyz) / cell.AxisU.Dot(cell.AxisU);
        var v = cell.AxisV.Dot(xyz) / cell.AxisV.Dot(cell.AxisV);
        var dim = new Point2D(x, y = v);
        return dim;
    }

    public override XElement ToPdfXml(Vector3 origin)
    {
        var xelement = base.ToPdfXml(origin);
        xelement.SetAttributeValue(StringResolver.Resolve(539619348), StringResolver.Resolve(539619332));
        xelement.SetAttributeValue(StringResolver.Resolve(539619449), TextSanitizer.Sanitize(Caption, StringResolver.Resolve(539593483)));
        // Each cell adds origin to its offset when written, and FromXElement subtracts it again,
        // so reading needs the origin that was used for writing.
        foreach (var cell in Segments) xelement.Add(cell.ToXElement(origin));

        return xelement;
    }

    public sealed class Cell
    {
        public string Name;
        public string Description;
        public bool IsMarked;
        public Point2D StartPoint;
        public Point2D EndPoint;
        public Vector3 Offset;
        public Vector3 AxisU;
        public Vector3 AxisV;

        /// <summary>
        /// Signed area, negative when EndPoint lies below StartPoint on exactly one axis; start
        /// (1,2) and end (4,6) give 3 * 4 = 12.
        /// </summary>
        public double ComputeArea()
        {
            return (EndPoint.X - StartPoint.X) * (EndPoint.Y - StartPoint.Y);
        }

        public XElement ToXElement(Vector3 origin)
        {
            var xelement = new XElement(StringResolver.Resolve(539619560));
            xelement.SetAttributeValue(StringResolver.Resolve(539619545), GeometryHelpers.FormatXYZ(StartPoint));
            xelement.SetAttributeValue(StringResolver.Resolve(539619535), GeometryHelpers.FormatXYZ(EndPoint));
            xelement.SetAttributeValue(StringResolver.Resolve(539591293), TextSanitizer.Sanitize(Description, StringResolver.Resolve(539593483)));
            xelement.SetAttributeValue(StringResolver.Resolve(539619831), Name);
            xelement.SetAttributeValue(StringResolver.Resolve(539622466), GeometryHelpers.FormatXYZ((Offset + origin.XYZ)));
            xelement.SetAttributeValue(StringResolver.Resolve(539619525), GeometryHelpers.FormatXYZ(AxisU));
            xelement.SetAttributeValue(StringResolver.Resolve(539619386), GeometryHelpers.FormatXYZ(AxisV));
            // The attribute is written only when true; FromXElement treats its mere presence as
            // true and never parses its value.
            if (IsMarked)
            {
                xelement.SetAttributeValue(StringResolver.Resolve(539619375), IsMarked);
            }

            return xelement;
        }

        public static Cell FromXElement(XElement element, Vector3 origin)
        {
            // Each vector attribute is split on single spaces and parsed with the invariant
            // culture; a missing attribute throws NullReferenceException, too few numbers throw
            // ArgumentOutOfRangeException, and extra numbers are ignored.
            var list = element.Attribute(StringResolver.Resolve(539619545)).Value.Split(new[] {' '})
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToList();
            var list2 = element.Attribute(StringResolver.Resolve(539619535)).Value.Split(new[] {' '})
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToList();
            var list3 = element.Attribute(StringResolver.Resolve(539622466)).Value.Split(new[] {' '})
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToList();
            var xyz = new Vector3(list3[0], list3[1], list3[2]) - origin;
            var list4 = element.Attribute(StringResolver.Resolve(539619525)).Value.Split(new[] {' '})
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToList();
            var xyz2 = new Vector3(list4[0], list4[1], list4[2]);
            var list5 = element.Attribute(StringResolver.Resolve(539619386)).Value.Split(new[] {' '})
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToList();
            var xyz3 = new Vector3(list5[0], list5[1], list5[2]);
            var cell = new Cell();
            cell.Name = element.Attribute(StringResolver.Resolve(539619831)).Value;
            // Read back as stored; nothing here reverses the sanitizing applied on write.
            cell.Description = element.Attribute(StringResolver.Resolve(539591293)).Value;
            cell.IsMarked = element.Attribute(StringResolver.Resolve(539619375)) != null;
            cell.StartPoint = new Point2D(list[0], list[1]);
            cell.EndPoint = new Point2D(list2[0], list2[1]);
            cell.Offset = xyz;
            cell.AxisU = xyz2;
            cell.AxisV = xyz3;
            return cell;
        }
    }
}
