/*
 * Georeferencing element carrying a binary payload, a Revit reference label and sheet viewport
 * placements: ToXml adds them to the base range XML, and ToUv maps projected model points into a
 * placement's 2D coordinates.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Autodesk.Revit.DB;

public sealed class CurvedElement : RangeXmlWriter
{
    public readonly byte[] payload;
    public string label;
    public List<SheetViewportExport.ViewportPlacement> entries = new List<SheetViewportExport.ViewportPlacement>();
    // Set by the constructor and the sheet export; ToXml writes none of them.
    public string MapProjPre;
    public bool prjPropagate;
    public bool IncludeSheet;
    public string SheetName;
    public string ViewName;
    public CurvedElement(string Crs, string RefLatitude, BoundingBoxUV Extents, XYZ Eastings, XYZ Northings, XYZ N, double? angle, byte[] XRef, string RevitReferenceName)
            : base(Crs, RefLatitude, Extents, Eastings, Northings, N, angle)
    {
        this.payload = XRef;
        this.label = RevitReferenceName;
        MapProjPre = "IFC";
        prjPropagate = true;
    }
    /// <summary>
    /// Converts feet to meters, reorders the axes so (x,y,z) becomes (y,z,x), and subtracts the
    /// placement origin. It then projects the offset on each direction and divides by that
    /// direction's squared length. For example, RightDirection (2,0,0) and offset (4,0,0) give X =
    /// 8/4 = 2, a distance counted in multiples of the direction vector.
    /// </summary>
    public Vector2 ToUv(XYZ projectedXYZ, SheetViewportExport.ViewportPlacement CRS)
    {
        XYZ tmpCRS = UnitConversion.FeetToMeters(projectedXYZ);
        tmpCRS = new XYZ(tmpCRS.Y, tmpCRS.Z, tmpCRS.X);
        tmpCRS = tmpCRS - CRS.Origin;
        double X = (CRS.RightDirection.DotProduct(tmpCRS)) / (CRS.RightDirection.DotProduct(CRS.RightDirection));
        double Y = (CRS.UpDirection.DotProduct(tmpCRS)) / (CRS.UpDirection.DotProduct(CRS.UpDirection));
        return new Vector2(X, Y);
    }
    public override XElement ToXml(Vector32 cache)
    {
        XElement xElement = base.ToXml(cache);

        // Replaces the type attribute written by the base element.
        xElement.SetAttributeValue("type", "CustomCalbedexProjectedEN");
        xElement.SetAttributeValue("RevitRefName", TextSanitizer.Scrub(label, "Unknown"));
        foreach (var item in entries)
        {
            xElement.Add(item.ToXml(payload, cache));
        }
        return xElement;
    }
}
