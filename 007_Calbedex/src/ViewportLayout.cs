/*
 * Describes one sheet view for a manifest. It stores a Revit origin, two axis vectors, UV bounds,
 * text metadata and a list of positioned items, and writes them as XML attributes and child
 * elements. ToUv projects a world point onto the axes after unit conversion and a coordinate
 * reorder. Normalize multiplies the axes by the scale factor and divides the bounds, normal and
 * item positions by it. A flag makes Normalize run at most once. CreateManifest writes stored
 * values as they are, so scaling shows up there only if Normalize ran first.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

public class ViewportLayout : ManifestEntry
{
    /// <summary>
    /// Bounds in the view's own U and V coordinates; Normalize replaces this with a scaled copy.
    /// </summary>
    protected BoundingBoxUV uvBounds;
    public bool IsEnabled = false;
    public bool IsHidden = false;
    public string author;
    public string category;
    public string description;
    public XYZ origin;
    public XYZ axisU;
    public XYZ axisV;
    public double? elevation;
    public string name;
    public string label;
    public string comment;
    public string notes;
    /// <summary>
    /// Divisor applied by Normalize. The default of 1 leaves all values unchanged but still marks
    /// the layout as normalized.
    /// </summary>
    public int scale = 1;

    public List<LayoutItem> items = new List<LayoutItem>();

    /// <summary>
    /// drawingSheetWidth is stored as elevation, which CreateManifest shifts by the transform's Y.
    /// </summary>
    public ViewportLayout(
        string id,
        string name,
        BoundingBoxUV bbUV,
        XYZ origin,
        XYZ worldXAxis,
        XYZ worldYAxis,
        double? drawingSheetWidth) : base(id)
    {
        uvBounds = bbUV;
        this.origin = origin;
        axisU = worldXAxis;
        axisV = worldYAxis;
        elevation = drawingSheetWidth;
        this.name = name;
    }

    /// <summary>
    /// Runs the other constructor, then also stores profileCenter as the value GetNormal returns.
    /// </summary>
    public ViewportLayout(
        string id,
        string name,
        BoundingBoxUV bbUV,
        XYZ origin,
        XYZ worldXAxis,
        XYZ worldYAxis,
        double? drawingSheetWidth,
        XYZ profileCenter) : this(id, name, bbUV, origin, worldXAxis, worldYAxis, drawingSheetWidth)
    {
        SetNormal(profileCenter);
    }

    /// <summary>
    /// Get the element type used in the manifest xml.
    /// </summary>
    public override string GetElementType()
    {
        return ResourceStringLoader.LookupString(1372464842);
    }

    /// <summary>
    /// Set only by Normalize and never cleared, so a layout is scaled at most once.
    /// </summary>
    private bool _isModified = false;
    public bool IsNormalized()
    {
        return this._isModified;
    }

    private void SetModified(bool status)
    {
        this._isModified = status;
    }

    private XYZ _profileCenter;
    public XYZ GetNormal()
    {
        return this._profileCenter;
    }

    private void SetNormal(XYZ value)
    {
        this._profileCenter = value;
    }

    public BoundingBoxUV GetBounds()
    {
        return this.uvBounds;
    }

    /// <summary>
    /// After unit conversion, the coordinates are reordered to (Y, Z, X) and made relative to
    /// origin. Each output is the dot product with an axis divided by that axis's squared length.
    /// For example, axisU (2,0,0) and a shifted point (4,0,0) give U = 8 / 4 = 2.
    /// </summary>
    public Vector2 ToUv(XYZ worldPoint)
    {
        XYZ rawPoint = UnitConverter.Convert(worldPoint);
        rawPoint = new XYZ(rawPoint.Y, rawPoint.Z, rawPoint.X);
        rawPoint = rawPoint - origin;
        return new Vector2(
            (axisU.DotProduct(rawPoint) / axisU.DotProduct(axisU)),
            (axisV.DotProduct(rawPoint) / axisV.DotProduct(axisV)));
    }

    /// <summary>
    /// Apply the scale factor to the axes and UV bounds once.
    /// </summary>
    public void Normalize()
    {
        if (this.IsNormalized())
        {
            return;
        }
        // Scaling the axes by s shrinks ToUv's results by s, since the dot product grows by s and
        // the squared length by s². The bounds and items are divided by s below so they stay in
        // the same units. For s = 2, a bounds Min.U of 10 becomes 5.
        axisU *= this.scale;
        axisV *= this.scale;
        if (GetNormal() != null)
        {
            SetNormal(GetNormal() / this.scale);
        }
        this.uvBounds = new BoundingBoxUV(
            this.uvBounds.Min.U / this.scale,
            this.uvBounds.Min.V / this.scale,
            this.uvBounds.Max.U / this.scale,
            this.uvBounds.Max.V / this.scale);
        foreach (LayoutItem item in this.items)
        {
            item.X = item.X / this.scale;
            item.Y = item.Y / this.scale;
        }
        SetModified(true);
    }

    /// <summary>
    /// Create xml representation of meta data.
    /// </summary>
    public override XElement CreateManifest(Vector32 transform)
    {

        // Starts from the base manifest element and adds attributes. Each text field goes through
        // ReplacementTable with the same looked-up argument.
        XElement sheetViewXml = base.CreateManifest(transform);
        sheetViewXml.SetAttributeValue(
            ResourceStringLoader.LookupString(1372561980),
            ReplacementTable.ApplyReplacements(author, ResourceStringLoader.LookupString(1372535153)));
        sheetViewXml.SetAttributeValue(
            ResourceStringLoader.LookupString(1372561965),
            ReplacementTable.ApplyReplacements(category, ResourceStringLoader.LookupString(1372535153)));
        sheetViewXml.SetAttributeValue(
            ResourceStringLoader.LookupString(1372561949),
            ReplacementTable.ApplyReplacements(description, ResourceStringLoader.LookupString(1372535153)));
        sheetViewXml.SetAttributeValue(
            ResourceStringLoader.LookupString(1372562942),
            ReplacementTable.ApplyReplacements(name, ResourceStringLoader.LookupString(1372535153)));
        sheetViewXml.SetAttributeValue(
            ResourceStringLoader.LookupString(1372562925),
            ReplacementTable.ApplyReplacements(label, ResourceStringLoader.LookupString(1372535153)));
        sheetViewXml.SetAttributeValue(
            ResourceStringLoader.LookupString(1372562908),
            ReplacementTable.ApplyReplacements(comment, ResourceStringLoader.LookupString(1372535153)));

        // Only the written origin is shifted by the transform; the stored origin and the axes stay
        // unchanged.
        XYZ wsOrigin = origin + PointConverter.ToXyz(transform);

        sheetViewXml.SetAttributeValue(
            ResourceStringLoader.LookupString(1372562821),
            String.Format(
                "{0}, {1}, {2}",
                axisU.X.ToString(ResourceStringLoader.LookupString(1372562057), CultureInfo.InvariantCulture),
                axisU.Y.ToString(ResourceStringLoader.LookupString(1372562057), CultureInfo.InvariantCulture),
                axisU.Z.ToString(ResourceStringLoader.LookupString(1372562057), CultureInfo.InvariantCulture)));
        sheetViewXml.SetAttributeValue(
            ResourceStringLoader.LookupString(1372562784),
            String.Format(
                "{0}, {1}, {2}",
                axisV.X.ToString(ResourceStringLoader.LookupString(1372562057), CultureInfo.InvariantCulture),
                axisV.Y.ToString(ResourceStringLoader.LookupString(1372562057), CultureInfo.InvariantCulture),
                axisV.Z.ToString(ResourceStringLoader.LookupString(1372562057), CultureInfo.InvariantCulture)));
        sheetViewXml.SetAttributeValue(
            ResourceStringLoader.LookupString(1372562797),
            String.Format(
                "{0}, {1}, {2}",
                wsOrigin.X.ToString(ResourceStringLoader.LookupString(1372562057), CultureInfo.InvariantCulture),
                wsOrigin.Y.ToString(ResourceStringLoader.LookupString(1372562057), CultureInfo.InvariantCulture),
                wsOrigin.Z.ToString(ResourceStringLoader.LookupString(1372562057), CultureInfo.InvariantCulture)));
        // The elevation attribute is left out when no value was given.
        if (elevation.HasValue)
        {
            sheetViewXml.SetAttributeValue(
                ResourceStringLoader.LookupString(1372562776),
                (elevation.Value + transform.Y).ToString(CultureInfo.InvariantCulture));
        }
        sheetViewXml.SetAttributeValue(
            ResourceStringLoader.LookupString(1372562737),
            IsEnabled.ToString());
        // Notes are written only when they contain non-whitespace text.
        if (!String.IsNullOrWhiteSpace(notes))
        {
            sheetViewXml.SetAttributeValue(
            ResourceStringLoader.LookupString(1372562039),
            notes);
        }
        foreach (LayoutItem item in items)
        {
            XElement itemXml = new XElement(ResourceStringLoader.LookupString(1372562723));
            itemXml.SetAttributeValue(ResourceStringLoader.LookupString(1372562728), item.X);
            itemXml.SetAttributeValue(ResourceStringLoader.LookupString(1372562704), item.Y);
            // Each item's kind uses the same attribute name as the view's own name attribute. The
            // link attribute appears only for non-null links.
            itemXml.SetAttributeValue(ResourceStringLoader.LookupString(1372562942), item.kind);
            if (item.link != null)
            {
                itemXml.SetAttributeValue(ResourceStringLoader.LookupString(1372562692), ReplacementTable.ApplyReplacements(item.link, ResourceStringLoader.LookupString(1372535153)));
            }
            sheetViewXml.Add(itemXml);
        }
        return sheetViewXml;
    }

    public sealed class LayoutItem
    {
        public double X;
        public double Y;
        public string kind;
        /// <summary>
        /// Reference to another element, if any.
        /// </summary>
        public string link;
    }
}
