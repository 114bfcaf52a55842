/*
 * Holds the placement of an element: a planar extent, an origin, two axis vectors (Dimensions and
 * Resolution), an optional elevation and point annotations. It projects 3D points onto the plane
 * spanned by the two axes and serializes the placement as XML attributes. Apply rescales the axes,
 * offset, extent and annotations once; later calls return early because of the mbIsAbsolute flag.
 * ToXml writes whatever values are current, so output differs depending on whether Apply has
 * already run.
 */
using System.Globalization;
using System.Xml.Linq;
using SolteNex;

public class ElementPlacement : FileReference2
{
    /// <summary>
    /// Set only by Apply. It keeps the scaling from being applied more than once.
    /// </summary>
    private bool mbIsAbsolute;
    public bool Visible;
    public string Name;
    public string Title;
    public string Notes;
    private BoundingBox mExtent;
    public Vector32 Dimensions;
    public Vector32 Resolution;
    public Vector32 origin;
    public double? Elevation;
    public string Reference;
    public string Material;
    public string Color;
    public string Comment;
    private Vector32 mPositionTransformed;
    /// <summary>
    /// With the default of 1, Apply leaves values unchanged and ToXml omits InverseScalingFactor.
    /// </summary>
    public int Scale = 1;
    public bool Enabled = true;
    public List<Annotation> Annotations = [];
    public ElementPlacement(string name, string reference, BoundingBox extent, Vector32 origin, Vector32 dimensions, Vector32 resolution, double? elevation) : base(name)
    {
        mExtent = extent;
        this.origin = origin;
        Dimensions = dimensions;
        Resolution = resolution;
        Elevation = elevation;
        Reference = reference;
    }
    /// <summary>
    /// Same as the first constructor, but it also stores an offset. Through the first constructor,
    /// the offset keeps its default value.
    /// </summary>
    public ElementPlacement(string name, string reference, BoundingBox extent, Vector32 origin, Vector32 dimensions, Vector32 resolution, double? elevation, Vector32 offset) : this(name, reference, extent, origin, dimensions, resolution, elevation)
    {
        SetPositionTransformed(offset);
    }
    public override string GetXmlName() => StringTable.kjf(1874089018);
    public bool IsApplied() => this.mbIsAbsolute;
    private void SetIsAbsolute(bool value) => this.mbIsAbsolute = value;
    public Vector32 GetOffset()
    {
        return mPositionTransformed;
    }
    private void SetPositionTransformed(Vector32 position)
    {
        mPositionTransformed = position;
    }
    public BoundingBox GetExtent() => mExtent;
    /// <summary>
    /// Converts the point from feet to meters, reorders it, moves it relative to origin and
    /// projects it onto each axis. The result is measured in multiples of that axis vector's
    /// length.
    /// </summary>
    public Vector2 ToPlanar(Vector32 point)
    {
        Vector32 absolutePoint = UnitConversion2.FeetToMeters(point);
        // Reorders the components as (Y, Z, X) so the point lines up with the axis order used by
        // origin, Dimensions and Resolution.
        absolutePoint = new Vector32(absolutePoint.Y, absolutePoint.Z, absolutePoint.X);
        absolutePoint = absolutePoint - origin;

        // The scalar projection is divided by the squared length. For example, Dimensions (2,0,0)
        // and a point (4,0,0) give 8/4 = 2.
        var x = Dimensions.Dot(absolutePoint) / Dimensions.Dot(Dimensions);
        var y = Resolution.Dot(absolutePoint) / Resolution.Dot(Resolution);
        return new Vector2(x, y);
    }
    /// <summary>
    /// Takes raw components and, unlike the Vector32 overload, applies no feet-to-meters
    /// conversion.
    /// </summary>
    public Vector2 ToPlanar(double x, double y, double z)
    {
        var xyz = new Vector32(x, y, z);
        return ToPlanarUnconverted(xyz);
    }
    /// <summary>
    /// Performs the same reorder, shift and projection as ToPlanar, but without unit conversion.
    /// </summary>
    public Vector2 ToPlanarUnconverted(Vector32 point)
    {
        point = new Vector32(point.Y, point.Z, point.X);
        point -= origin;
        var x = Dimensions.Dot(point) / Dimensions.Dot(Dimensions);
        var y = Resolution.Dot(point) / Resolution.Dot(Resolution);

        return new Vector2(x, y);
    }
    public void Apply()
    {
        //skip if already applied
        if (IsApplied()) return;

        // Multiplies both axes by Scale while dividing the offset, extent and annotations by it.
        // Because x = D·p/(D·D), doubling D halves a projected coordinate. With Scale 2,
        // Dimensions (1,0,0) becomes (2,0,0), a point projecting to 10 now projects to 5, and an
        // extent Min.X of 10 also becomes 5, so the two stay consistent.
        Dimensions *= Scale;
        Resolution *= Scale;
        SetPositionTransformed(new Vector32(GetOffset().X / Scale, GetOffset().Y / Scale, GetOffset().Z / Scale));
        mExtent = new BoundingBox(new Vector2(mExtent.Min.X / Scale, mExtent.Min.Y / Scale), new Vector2(mExtent.Max.X / Scale, mExtent.Max.Y / Scale));
        foreach (var annotation in Annotations)
        {
            annotation.X = annotation.X / Scale;
            annotation.Y = annotation.Y / Scale;
        }
        //flag as applied
        SetIsAbsolute(true);
    }
    /// <summary>
    /// Extends the base element with placement attributes. Numbers are formatted with the invariant
    /// culture, so the decimal separator does not depend on the machine's locale.
    /// </summary>
    public override XElement ToXml(Vector32 otherPoint)
    {
        var basepointElement = base.ToXml(otherPoint);
        var numberFormat = StringTable.kjf(1874089025);

        basepointElement.SetAttributeValue("ElevationProjectDatum", TextSanitizer.Scrub(Name, string.Empty));
        basepointElement.SetAttributeValue("ElevationPointDatum", TextSanitizer.Scrub(Title, string.Empty));
        basepointElement.SetAttributeValue("ElevationInvertDatum", TextSanitizer.Scrub(Notes, string.Empty));
        // InverseScalingFactor is only written when scaling is not the identity.
        if (Scale != 1) basepointElement.SetAttributeValue("InverseScalingFactor", Scale);
        basepointElement.SetAttributeValue("Description", TextSanitizer.Scrub(Reference, string.Empty));
        basepointElement.SetAttributeValue("Coordinates", TextSanitizer.Scrub(Material, string.Empty));
        basepointElement.SetAttributeValue(StringTable.kjf(1874088844), TextSanitizer.Scrub(Color, string.Empty));
        basepointElement.SetAttributeValue("IsVisible", Enabled.ToString());
        // Position holds the extent's Min corner and Easting holds its Max corner, each formatted
        // as "X=..,Y=..".
        basepointElement.SetAttributeValue("Position", string.Format("X={0},Y={1}", mExtent.Min.X.ToString(numberFormat, CultureInfo.InvariantCulture), mExtent.Min.Y.ToString(numberFormat, CultureInfo.InvariantCulture)));
        basepointElement.SetAttributeValue("Easting", string.Format("X={0},Y={1}", mExtent.Max.X.ToString(numberFormat, CultureInfo.InvariantCulture), mExtent.Max.Y.ToString(numberFormat, CultureInfo.InvariantCulture)));
        // Origin and Elevation are shifted by otherPoint for output only, and the fields
        // themselves are not changed.
        var shiftedOrigin = origin + otherPoint.XYZ;

        basepointElement.SetAttributeValue("ProjectCoordinates", string.Format("X={0},Y={1},Z={2}", Dimensions.X.ToString(numberFormat, CultureInfo.InvariantCulture), Dimensions.Y.ToString(numberFormat, CultureInfo.InvariantCulture), Dimensions.Z.ToString(numberFormat, CultureInfo.InvariantCulture)));
        basepointElement.SetAttributeValue("Rotation", string.Format("X={0},Y={1},Z={2}", Resolution.X.ToString(numberFormat, CultureInfo.InvariantCulture), Resolution.Y.ToString(numberFormat, CultureInfo.InvariantCulture), Resolution.Z.ToString(numberFormat, CultureInfo.InvariantCulture)));
        basepointElement.SetAttributeValue("ImportOriginRotation", string.Format("X={0},Y={1},Z={2}", shiftedOrigin.X.ToString(numberFormat, CultureInfo.InvariantCulture), shiftedOrigin.Y.ToString(numberFormat, CultureInfo.InvariantCulture), shiftedOrigin.Z.ToString(numberFormat, CultureInfo.InvariantCulture)));

        // Elevation is omitted when null. Otherwise it is offset by otherPoint.Y.
        if (Elevation != null) basepointElement.SetAttributeValue("Elevation", (Elevation.Value + otherPoint.Y).ToString(CultureInfo.InvariantCulture));

        basepointElement.SetAttributeValue("IsElevationAbsolute", Visible.ToString());

        // ExtensionData is omitted when Comment is null, empty or whitespace.
        if (!string.IsNullOrWhiteSpace(Comment))
        {
            basepointElement.SetAttributeValue("ExtensionData", Comment);
        }

        // Adds one child element per annotation, in list order. Files and Html are added only when
        // their source values are present.
        foreach (var annotation in this.Annotations)
        {
            var coordinatesElement = new XElement("ExternalFileCoordinates");
            coordinatesElement.SetAttributeValue("X", annotation.X);
            coordinatesElement.SetAttributeValue("Y", annotation.Y);
            coordinatesElement.SetAttributeValue("Description", annotation.Label);
            if (!string.IsNullOrWhiteSpace(annotation.Caption))
            {
                coordinatesElement.SetAttributeValue("Files", annotation.Caption);
            }
            if (annotation.Hint is not null)
            {
                coordinatesElement.SetAttributeValue("Html", TextSanitizer.Scrub(annotation.Hint, string.Empty));
            }
            basepointElement.Add(coordinatesElement);
        }

        return basepointElement;
    }
    /// <summary>
    /// An annotated point whose X and Y are in the same planar units as the extent. Apply divides
    /// them by Scale.
    /// </summary>
    public sealed class Annotation
    {
        public double X;
        public double Y;
        public string Label;
        public string Hint;
        public string Caption;
    }
}
