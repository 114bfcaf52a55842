/*
 * Represents an exported drawing view. It stores a plane in model space as an origin and two
 * extent vectors, along with 2D bounds, a pivot, an integer zoom and a list of notes. ProjectPoint
 * maps 3D points onto that plane as 2D coordinates. Rescale applies the zoom once, multiplying the
 * extents and dividing the bounds, pivot and notes, so the projections and the stored 2D data stay
 * consistent. ToPdfXml writes all of this as attributes and child elements, using
 * invariant-culture numbers and shifting the origin and offset by the vector passed in.
 */
using System.Collections.Generic;
using System.Xml.Linq;

public class DrawingElement : ExportedFile
{
    /// <summary>
    /// Set by Rescale so that the zoom is applied at most once.
    /// </summary>
    private bool _isScaled;
    public bool Locked;
    public string Name;
    public string Tag;
    public string Description;
    /// <summary>
    /// Replaced only by Rescale and exposed through GetBounds.
    /// </summary>
    private Bounds _bounds;
    /// <summary>
    /// ExtentX and ExtentY span the plane. ProjectPoint divides by their squared lengths, so a zero
    /// vector gives NaN or infinite coordinates.
    /// </summary>
    public Vector3 ExtentX;
    public Vector3 ExtentY;
    public Vector3 Origin;
    /// <summary>
    /// Optional. It is written to XML only when present, shifted by the export vector's Y.
    /// </summary>
    public double? Offset;
    public string Label;
    public string Comment;
    public string Reference;
    public string Remarks;
    /// <summary>
    /// Set only by the second constructor; otherwise it keeps the field's default value.
    /// </summary>
    private Vector3 _pivot;
    /// <summary>
    /// Multiplier used by Rescale. The XML carries it only when it differs from 1.
    /// </summary>
    public int Zoom = 1;
    public bool Enabled = true;
    public List<ElementNote> Notes = new List<ElementNote>();

    /// <summary>
    /// Name, Tag, Description, Comment, Reference and Remarks stay null until they are assigned.
    /// </summary>
    public DrawingElement(string id, string label, Bounds bounds, Vector3 origin, Vector3 extentX, Vector3 extentY, double? offset) : base(id)
    {
        this._bounds = bounds;
        this.Origin = origin;
        this.ExtentX = extentX;
        this.ExtentY = extentY;
        this.Offset = offset;
        this.Label = label;
    }

    public DrawingElement(string id, string label, Bounds bounds, Vector3 origin, Vector3 extentX, Vector3 extentY, double? offset, Vector3 pivot) : this(id, label, bounds, origin, extentX, extentY, offset)
    {
        SetPivot(pivot);
    }

    public override string CreateElementName()
    {
        return StringResolver.Resolve(539622557);
    }

    public bool IsScaled()
    {
        return _isScaled;
    }

    private void SetScaled(bool scaled)
    {
        _isScaled = scaled;
    }

    public Vector3 GetPivot()
    {
        return _pivot;
    }

    private void SetPivot(Vector3 pivot)
    {
        _pivot = pivot;
    }

    public Bounds GetBounds()
    {
        return _bounds;
    }

    /// <summary>
    /// Converts the point to model space and reorders it, so (x,y,z) becomes (y,z,x). It then
    /// subtracts the origin and divides the dot product with each extent by that extent's squared
    /// length. Example: with a zero origin, ExtentX (2,0,0), ExtentY (0,4,0) and model point
    /// (1,2,8), the reordered point is (2,8,1), so u = 4/4 = 1 and v = 32/16 = 2.
    /// </summary>
    public Point2D ProjectPoint(Vector3 point)
    {
        Vector3 local = GeometryHelpers.ToModelSpace(point);
        local = new Vector3(local.Y, local.Z, local.X);
        local -= Origin;
        return new Point2D(ExtentX.Dot(local) / ExtentX.Dot(ExtentX), ExtentY.Dot(local) / ExtentY.Dot(ExtentY));
    }

    /// <summary>
    /// Goes through ProjectPoint2, which computes the same result as the Vector3 overload.
    /// </summary>
    public Point2D ProjectPoint(double x, double y, double z)
    {
        return ProjectPoint2(new Vector3(x, y, z));
    }

    public Point2D ProjectPoint2(Vector3 point)
    {
        Vector3 local = GeometryHelpers.ToModelSpace(point);
        local = new Vector3(local.Y, local.Z, local.X);
        local -= Origin;
        double u = ExtentX.Dot(local) / ExtentX.Dot(ExtentX);
        double v = ExtentY.Dot(local) / ExtentY.Dot(ExtentY);
        return new Point2D(u, v);
    }

    /// <summary>
    /// Example with Zoom 2: ExtentX (1,0,0) becomes (2,0,0), bounds min (10,4) becomes (5,2), and a
    /// note at (6,8) moves to (3,4). Doubling an extent halves the projected coordinate, which
    /// matches the halved bounds and notes.
    /// </summary>
    public void Rescale()
    {
        if (IsScaled())
        {
            return;
        }

        ExtentX *= Zoom;
        ExtentY *= Zoom;
        SetPivot(new Vector3(GetPivot().X / Zoom, GetPivot().Y / Zoom, GetPivot().Z / Zoom));
        _bounds = new Bounds(new Point2D(_bounds.Min.X / Zoom, _bounds.Min.Y / Zoom), new Point2D(_bounds.Max.X / Zoom, _bounds.Max.Y / Zoom));
        foreach (ElementNote note in Notes)
        {
            note.X = note.X / Zoom;
            note.Y = note.Y / Zoom;
        }
        SetScaled(true);
    }

    /// <summary>
    /// Adds attributes to the base element. Text values are sanitized with the same second
    /// argument, booleans are written with ToString, and vectors and bounds use a shared format
    /// string with invariant culture, so the decimal separator does not depend on the machine's
    /// locale.
    /// </summary>
    public override XElement ToPdfXml(Vector3 fe)
    {
        XElement result = base.ToPdfXml(fe);

        result.SetAttributeValue(StringResolver.Resolve(539622543), TextSanitizer.Sanitize(Name, StringResolver.Resolve(539593483)));
        result.SetAttributeValue(StringResolver.Resolve(539622528), TextSanitizer.Sanitize(Tag, StringResolver.Resolve(539593483)));
        result.SetAttributeValue(StringResolver.Resolve(539622640), TextSanitizer.Sanitize(Description, StringResolver.Resolve(539593483)));

        if (Zoom != 1)
        {
            result.SetAttributeValue(StringResolver.Resolve(539622625), Zoom);
        }

        result.SetAttributeValue(StringResolver.Resolve(539622609), TextSanitizer.Sanitize(Label, StringResolver.Resolve(539593483)));
        result.SetAttributeValue(StringResolver.Resolve(539622594), TextSanitizer.Sanitize(Comment, StringResolver.Resolve(539593483)));
        result.SetAttributeValue(StringResolver.Resolve(539622449), TextSanitizer.Sanitize(Reference, StringResolver.Resolve(539593483)));
        result.SetAttributeValue(StringResolver.Resolve(539622429), Enabled.ToString());

        result.SetAttributeValue(StringResolver.Resolve(539622416), string.Format(StringResolver.Resolve(539622404), _bounds.Min.X.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture), _bounds.Min.Y.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture)));
        result.SetAttributeValue(StringResolver.Resolve(539622518), string.Format(StringResolver.Resolve(539622404), _bounds.Max.X.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture), _bounds.Max.Y.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture)));

        // Only the origin is shifted by fe.XYZ; the extents are directions and are written
        // unshifted.
        Vector3 position = Origin + fe.XYZ;

        result.SetAttributeValue(StringResolver.Resolve(539622506), string.Format(StringResolver.Resolve(539622495), ExtentX.X.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture), ExtentX.Y.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture), ExtentX.Z.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture)));
        result.SetAttributeValue(StringResolver.Resolve(539622477), string.Format(StringResolver.Resolve(539622495), ExtentY.X.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture), ExtentY.Y.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture), ExtentY.Z.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture)));
        result.SetAttributeValue(StringResolver.Resolve(539622466), string.Format(StringResolver.Resolve(539622495), position.X.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture), position.Y.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture), position.Z.ToString(StringResolver.Resolve(539622756), System.Globalization.CultureInfo.InvariantCulture)));

        if (Offset.HasValue)
        {
            // Written with invariant culture but without the shared number format.
            result.SetAttributeValue(StringResolver.Resolve(539620277), (Offset.Value + fe.Y).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        result.SetAttributeValue(StringResolver.Resolve(539620254), Locked.ToString());

        if (!string.IsNullOrWhiteSpace(Remarks))
        {
            // Written without sanitizing, and left out when it is null or whitespace.
            result.SetAttributeValue(StringResolver.Resolve(539622746), Remarks);
        }

        // Adds one child element per note, in list order. The note text goes under the same
        // attribute name as Label and is not sanitized. Link is written only when it is non-null.
        foreach (ElementNote note in Notes)
        {
            XElement item = new XElement(StringResolver.Resolve(539620240));
            item.SetAttributeValue(StringResolver.Resolve(539620229), note.X);
            item.SetAttributeValue(StringResolver.Resolve(539620349), note.Y);
            item.SetAttributeValue(StringResolver.Resolve(539622609), note.Text);
            if (note.Link != null)
            {
                item.SetAttributeValue(StringResolver.Resolve(539620341), TextSanitizer.Sanitize(note.Link, StringResolver.Resolve(539593483)));
            }

            result.Add(item);
        }

        return result;
    }

    /// <summary>
    /// Position in the element's 2D space; Rescale divides X and Y by Zoom.
    /// </summary>
    public sealed class ElementNote
    {
        public double X;

        public double Y;

        public string Text;

        public string Link;
    }
}
