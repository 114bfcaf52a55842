/*
 * Describes a Revit sheet as a PNG image entry carrying a sheet number and its viewports. The
 * constructor fixes the discipline and enables the entry. CreateManifest extends the base manifest
 * with content-type and number attributes and appends one child per viewport, each built with
 * GuidSalt.
 */
using SheetViewportExporter;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Calbedex.Plugins.Revit
{
    public class DbeSheetFile : ExtentManifestWriter
    {
        public readonly byte[] GuidSalt;

        public string Number;

        public List<ViewportInfo> Viewports = new List<ViewportInfo>();

        public DbeSheetFile(string FileName, string UniqueID, BoundingBoxUV bb, XYZ origin, XYZ x, XYZ y, double? projectElevation, byte[] guidsalt, string number)
          : base(FileName, UniqueID, bb, origin, x, y, projectElevation)
        {
            GuidSalt = guidsalt;
            Discipline = "image/png";
            Number = number;
            IsEnabled = true;
        }

        /// <summary>
        /// Converts feet to metres, reorders the axes, and offsets the point by the viewport
        /// origin. It then projects onto UVec and VVec, dividing by each vector's squared length.
        /// Example: UVec (2,0,0) and relative point (4,1,0) give u = 8/4 = 2.
        /// </summary>
        public Point2D Revit2UV(XYZ revitcoords, ViewportInfo vp)
        {
            XYZ pt = null;
            pt = GeometryConversion.ConvertFeetToMetres(revitcoords);

            pt = new XYZ(pt.Y, pt.Z, pt.X);

            // Make org ref relative
            pt -= vp.Origin;

            return new Point2D(vp.UVec.DotProduct(pt) / (vp.UVec.DotProduct(vp.UVec)),
              vp.VVec.DotProduct(pt) / (vp.VVec.DotProduct(vp.VVec)));
        }

        public override System.Xml.Linq.XElement CreateManifest(Vector3 project2Dbe)
        {
            XElement manifest = base.CreateManifest(project2Dbe);
            manifest.SetAttributeValue(XName.Get("contentType"), "application/x-joomla-image");
            manifest.SetAttributeValue(XName.Get("number"), TextSanitizer.Sanitize(Number, "60"));

            foreach (ViewportInfo vp in Viewports)
                manifest.Add(vp.GetXml(GuidSalt, project2Dbe));

            return manifest;
        }
    }
}
