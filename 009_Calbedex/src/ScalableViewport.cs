/*
 * Describes a view by its crop box, origin and two basis vectors, and maps model points into that
 * view. ProjectToUV converts a Revit point from feet to meters, reorders its axes and projects it
 * onto the basis. ApplyScale runs once: it multiplies the basis by Scale and divides the offset,
 * crop box and annotation positions by Scale. ToXml writes the text fields, vectors and translated
 * origin as attributes, and writes each annotation as a child element.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

public class ScalableViewport : ReferenceElement
{
    /// <summary>
    /// Guards ApplyScale so that scaling happens at most once per instance.
    /// </summary>
    private bool scaled = false;

    public bool IsHidden;
    public bool IsEnabled;
    public string Title;
    public string Subtitle;
    public string Caption;

    /// <summary>
    /// ApplyScale multiplies the basis by this value and divides the other geometry by it; the
    /// default of 1 leaves everything unchanged.
    /// </summary>
    public int Scale = 1;

    public List<ViewportAnnotation> Annotations = new List<ViewportAnnotation>();
    protected BoundingBoxUV CropBox;
    public XYZ BasisX, BasisY;
    public XYZ Origin;
    public double? ElevationOffset;

    public string Description;
    public string Notes;
    public string Reference;
    public string Comment;

    /// <summary>
    /// Set only by the longer constructor; it stays null otherwise.
    /// </summary>
    private XYZ offset;


    public ScalableViewport(string id, string description, BoundingBoxUV cropBox, XYZ origin, XYZ basisX, XYZ basisY, double? elevationOffset) : base(id)
    {
        CropBox = cropBox;
        Origin = origin;
        BasisX = basisX;
        BasisY = basisY;
        ElevationOffset = elevationOffset;

        Description = description;
    }

    /// <summary>
    /// Chains to the first constructor and then records the offset.
    /// </summary>
    public ScalableViewport(string id, string description, BoundingBoxUV cropBox, XYZ origin, XYZ basisX, XYZ basisY, double? elevationOffset, XYZ offset) : this(id, description, cropBox, origin, basisX, basisY, elevationOffset)
    {
        SetOffset(offset);
    }

    public override string GetXmlName()
    {
        return "";
    }

    public bool IsScaled()
    {
        return scaled;
    }

    private void SetScaled(bool value)
    {
        scaled = value;
    }

    public XYZ GetOffset()
    {
        return offset;
    }

    private void SetOffset(XYZ value)
    {
        offset = value;
    }

    public BoundingBoxUV GetCropBox()
    {
        return CropBox;
    }

    public Vector2 ProjectToUV(XYZ position)
    {
        // Converts from feet to meters, so Origin must already be in meters and in the reordered
        // axis order below.
        XYZ localPos = UnitConversion.FeetToMeters(position);

        // Rotates the axes so that (x, y, z) becomes (y, z, x); for example (1, 2, 3) becomes (2,
        // 3, 1).
        localPos = new XYZ(localPos.Y, localPos.Z, localPos.X);

        localPos = localPos - Origin;

        // Each coordinate is the dot product with a basis vector divided by that vector's squared
        // length. For basis X (2, 0, 0) and local point (4, 0, 0), u = 8 / 4 = 2. Both basis
        // vectors need a nonzero length.
        return new Vector2(BasisX.DotProduct(localPos) / BasisX.DotProduct(BasisX),
            BasisY.DotProduct(localPos) / BasisY.DotProduct(BasisY));
    }

    public void ApplyScale()
    {
        // Repeated calls return here, so the geometry is never scaled twice.
        if (IsScaled())
            return;

        // Multiplying a basis by s divides its projected coordinate by s, since sB·p / (s²B·B) =
        // (B·p / B·B) / s. With Scale 2, u = 4 becomes 2, which matches the crop box and
        // annotations divided below.
        BasisX *= (double)Scale;
        BasisY *= (double)Scale;

        // The offset stays null when the constructor without an offset was used.
        if (GetOffset() != null)
            SetOffset(GetOffset() / (double)Scale);

        // The box is rebuilt from divided corners; with Scale 2, min (0, 0) and max (10, 6) become
        // (0, 0) and (5, 3).
        CropBox = new BoundingBoxUV(CropBox.Min.U / Scale, CropBox.Min.V / Scale, CropBox.Max.U / Scale,
            CropBox.Max.V / Scale);

        foreach (var annotation in Annotations)
        {
            annotation.PositionX = annotation.PositionX / Scale;
            annotation.PositionY = annotation.PositionY / Scale;
        }

        SetScaled(true);
    }


    public override XElement ToXml(Vector32 translation)
    {
        // The base element receives the same translation, and the attributes below are added to
        // it.
        XElement xElement = base.ToXml(translation);
        xElement.SetAttributeValue("cdg", TextSanitizer.Scrub(Title, "_"));
        xElement.SetAttributeValue("pi", TextSanitizer.Scrub(Subtitle, "_"));
        xElement.SetAttributeValue("mi", TextSanitizer.Scrub(Caption, "_"));
        xElement.SetAttributeValue("pr", TextSanitizer.Scrub(Description, "_"));
        xElement.SetAttributeValue("eg", TextSanitizer.Scrub(Notes, "_"));
        xElement.SetAttributeValue("hj", TextSanitizer.Scrub(Reference, "_"));

        // Only the origin is shifted by the translation; the basis vectors are directions and are
        // written unchanged.
        XYZ translatedOrigin = Origin + PointExtensions.ToXYZ(translation);

        // Each component is written with up to seven decimals in the invariant culture, so the
        // decimal separator is a period under any locale.
        xElement.SetAttributeValue("sw", string.Format("{0}, {1}, {2}",
            BasisX.X.ToString("0.#######", CultureInfo.InvariantCulture),
            BasisX.Y.ToString("0.#######", CultureInfo.InvariantCulture),
            BasisX.Z.ToString("0.#######", CultureInfo.InvariantCulture)));
        xElement.SetAttributeValue("ew", string.Format("{0}, {1}, {2}",
            BasisY.X.ToString("0.#######", CultureInfo.InvariantCulture),
            BasisY.Y.ToString("0.#######", CultureInfo.InvariantCulture),
            BasisY.Z.ToString("0.#######", CultureInfo.InvariantCulture)));
        xElement.SetAttributeValue("uv", string.Format("{0}, {1}, {2}",
            translatedOrigin.X.ToString("0.#######", CultureInfo.InvariantCulture),
            translatedOrigin.Y.ToString("0.#######", CultureInfo.InvariantCulture),
            translatedOrigin.Z.ToString("0.#######", CultureInfo.InvariantCulture)));

        if (ElevationOffset.HasValue)
        {
            // The elevation is shifted by only the translation's Y component and is written only
            // when an offset exists.
            double elevation = ElevationOffset.Value + translation.Y;
            xElement.SetAttributeValue("pitch", elevation.ToString(CultureInfo.InvariantCulture));
        }
        // bool.ToString writes "True" or "False".
        xElement.SetAttributeValue("pe", IsHidden.ToString());
        // Comment is written without scrubbing, and only when it has non-whitespace text.
        if (!string.IsNullOrWhiteSpace(Comment))
        {
            xElement.SetAttributeValue("ift", Comment);
        }
        foreach (ViewportAnnotation annotation in Annotations)
        {
            XElement element = new XElement("sfc");
            // Positions are written as stored, so after ApplyScale they appear divided by Scale.
            element.SetAttributeValue("s", annotation.PositionX);
            element.SetAttributeValue("t", annotation.PositionY);
            element.SetAttributeValue("pr", annotation.Text);
            // The link attribute is scrubbed and added only when a link exists; the text is always
            // written as it stands.
            if (annotation.Link != null)
            {
                element.SetAttributeValue("distance", TextSanitizer.Scrub(annotation.Link, "_"));
            }
            xElement.Add(element);
        }
        return xElement;
    }

    /// <summary>
    /// A piece of text at a position in view coordinates, with an optional link.
    /// </summary>
    public sealed class ViewportAnnotation
    {
        public double PositionX;
        public double PositionY;
        public string Text;
        public string Link;
    }
}
