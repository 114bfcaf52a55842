/*
 * Fills the camera, image and section-box fields of a RevitExtensionHost.bbp from the active Revit
 * view. Points move from Revit coordinates into project coordinates by rotating about Y by the
 * project angle, adding the ProjectPosition offsets, turning a quarter turn and scaling feet to
 * metres. Directions take only the two rotations. ToLocalCoordinates and its helpers undo these
 * steps in reverse order.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.IO;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;

internal static class RevitViewExtensions
{
    /// <summary>
    /// Width over height of the window showing the active graphical view; a 1600 by 900 window
    /// gives about 1.78. Single throws unless exactly one open view matches.
    /// </summary>
    private static double GetAspectRatio(UIDocument e)
    {
        Rectangle g = e.GetOpenUIViews().Single(f => f.ViewId == e.ActiveGraphicalView.Id).GetWindowRectangle();
        return (double)(g.Right - g.Left) / (g.Bottom - g.Top);
    }
    /// <summary>
    /// Requires a 3D active view. The camera target is the midpoint of the two zoom corners. A
    /// perspective view gets a fixed 45 degree field of view. An orthographic view instead gets a
    /// half extent taken from the corner diagonal.
    /// </summary>
    public static void ApplyViewCamera(this RevitExtensionHost.bbp e, UIDocument o)
    {
        View3D q = o.ActiveGraphicalView as View3D;
        if (q is null) throw new ArgumentException($"Cannot put camera position comment. Active view should be a 3D view.");
        Document d = q.Document;
        IList<XYZ> l = o.GetOpenUIViews().FirstOrDefault(f => f.ViewId == q.Id).GetZoomCorners();
        XYZ firstCorner = l[0];
        XYZ secondCorner = l[1];
        ProjectPosition j = RevitHelpers.GetOriginProjectPosition(d);
        Logger.LogDebug(string.Format("$-- nz {0} ez {1} h {2} a {3}", j.NorthSouth, j.EastWest, j.Elevation, j.Angle), null);
        ViewOrientation3D u = q.GetOrientation();
        XYZ g = u.ForwardDirection;
        XYZ k = u.UpDirection;
        // Forward crossed with up gives the sideways axis used to measure the orthographic width.
        XYZ i = g.CrossProduct(k);
        XYZ m = new XYZ((firstCorner.X + secondCorner.X) / 2d, (firstCorner.Y + secondCorner.Y) / 2d, (firstCorner.Z + secondCorner.Z) / 2d);
        double aspectRatio = GetAspectRatio(o);
        double fieldOfView = 45d;
        double y = 0d;
        Logger.LogDebug(string.Format("$-- centre {0} target {1} maxWidth {2} maxHeight {3}", j, m, g, k), null);
        bool isPerspectiveView = q.IsPerspective;
        if (!isPerspectiveView)
        {
            XYZ c = firstCorner - secondCorner;
            // Half the diagonal along up and along the side axis. If those components are 20 and
            // 30, n is 10, w is 15, and y becomes 10, the smaller half extent.
            double n = .5 * Math.Abs(c.DotProduct(k));
            double w = .5 * Math.Abs(c.DotProduct(i));
            y = Math.Min(n, w);
        }
        // Target, forward and up are converted together into project coordinates, and the frame's
        // three axes feed whichever camera object is chosen.
        CoordinateFrame pos = ToProjectedFrame(m, g, k, j);
        if (isPerspectiveView)
            e.noc = new ElevationLinkedConstraint(pos.GetZAxis(), pos.GetXAxis(), pos.GetYAxis(), aspectRatio, fieldOfView);
        else
            e.noc = new PositiveValueItem(pos.GetZAxis(), pos.GetXAxis(), pos.GetYAxis(), aspectRatio, y);
        Logger.LogDebug(string.Format("$-- Angle in east_west north_south {0} {1} {2} {3}", j, pos.GetXAxis(), pos.GetYAxis(), pos.GetZAxis()), null);
    }
    /// <summary>
    /// The position gets the full shift and scale, but the two directions are only rotated and then
    /// normalized, because offsets and unit scaling must not act on directions.
    /// </summary>
    public static CoordinateFrame ToProjectedFrame(XYZ e, XYZ o, XYZ x, ProjectPosition y)
    {
        Vector32 tg = ToProjectCoordinates(e, y);
        Vector32 point = RotateToProjectLocal(o, y.Angle), point2 = RotateToProjectLocal(x, y.Angle);
        point.Normalize();
        point2.Normalize();
        return new CoordinateFrame(tg, point, point2);
    }
    /// <summary>
    /// Reverses ToProjectedFrame. Each vector first has its components reordered as (X, Z, -Y). The
    /// point is then shifted back, and the two directions are only rotated back.
    /// </summary>
    public static ProjectAxes ToLocalCoordinates(Vector32 e, Vector32 o, Vector32 x, ProjectPosition y)
    {
        e = new Vector32(e.X, e.Z, -e.Y);
        o = new Vector32(o.X, o.Z, -o.Y);
        x = new Vector32(x.X, x.Z, -x.Y);
        e = ToShiftedPoint(e, y);
        o = RotateBackToNorth(o, y.Angle);
        x = RotateBackToNorth(x, y.Angle);
        return new ProjectAxes(PointConverter.ToXYZ(e), PointConverter.ToXYZ(o), PointConverter.ToXYZ(x));
    }
    /// <summary>
    /// The project angle rotation is applied before the quarter turn (pi/2); RotateBackToNorth
    /// applies the negated turns in the opposite order.
    /// </summary>
    public static Vector32 RotateToProjectLocal(XYZ e, double o)
    {
        Vector32 x = PointConverter.ToPoint(e);
        Vector32 i = Matrix4.RotationY(o).TransformPoint(x.urz);
        return Matrix4.RotationY(1.5707963267948966).TransformPoint(i);
    }
    public static Vector32 RotateBackToNorth(Vector32 e, double o)
    {
        Vector32 x = Matrix4.RotationY(-1.5707963267948966).TransformPoint(e);
        return Matrix4.RotationY(-o).TransformPoint(x).usb;
    }
    /// <summary>
    /// Reverses ToProjectCoordinates step by step. It scales metres to feet (1 m becomes 3.2808
    /// ft), undoes the quarter turn, subtracts the offsets in the same (NorthSouth, Elevation,
    /// EastWest) order, then rotates by the negated angle.
    /// </summary>
    public static Vector32 ToShiftedPoint(Vector32 e, ProjectPosition o)
    {
        double pogZ = -o.EastWest, pogX = -o.NorthSouth, pogY = -o.Elevation, pogAngle = -o.Angle;
        double quarterTurn = -Math.PI * 0.5;
        Vector32 shift = new Vector32(pogX, pogY, pogZ);
        Vector32 pog = Matrix4.RotationY(quarterTurn).TransformPoint(e * 3.280839895013123);
        pog += shift;
        return Matrix4.RotationY(pogAngle).TransformPoint(pog).usb;
    }
    /// <summary>
    /// Offsets are added after the angle rotation and before the quarter turn, and the scale comes
    /// last, so the offsets are in feet like the point. A 10 ft result component becomes 3.048 m.
    /// </summary>
    public static Vector32 ToProjectCoordinates(XYZ e, ProjectPosition o)
    {
        Vector32 point = PointConverter.ToPoint(e);
        Vector32 shift = new Vector32(o.NorthSouth, o.Elevation, o.EastWest);
        Vector32 pog = Matrix4.RotationY(o.Angle).TransformPoint(point.urz);
        pog += shift;
        pog = Matrix4.RotationY(1.5707963267948966).TransformPoint(pog);
        pog *= 0.3048;
        return pog;
    }
    /// <summary>
    /// Exports the current view once to a temporary PNG 1280 pixels wide. The same bytes are stored
    /// both as a PostLocationImage and as a prefixed base64 string.
    /// </summary>
    public static void ExportViewImage(this RevitExtensionHost.bbp e, UIDocument o)
    {
        Document document = o.Document;
        string filePath = SessionFolders.CreateTempFile(ResourceStringLoader.LookupString(1372466187));
        ImageExportOptions imageExportOptions = new ImageExportOptions
        {
            PixelSize = 1280,
            FilePath = filePath,
            ZoomType = ZoomFitType.FitToPage,
            FitDirection = FitDirectionType.Horizontal,
            HLRandWFViewsFileType = ImageFileType.PNG,
            ShadowViewsFileType = ImageFileType.PNG,
            ImageResolution = ImageResolution.DPI_600,
            ExportRange = ExportRange.CurrentView
        };
        document.ExportImage(imageExportOptions);
        byte[] array = File.ReadAllBytes(filePath);
        string base64 = Convert.ToBase64String(array);
        // Both outputs come from the in-memory bytes, so the temporary file is no longer needed.
        File.Delete(filePath);
        PostLocationImage postLocationImage = new PostLocationImage
        {
            Data = array,
            FileName = ResourceStringLoader.LookupString(1372467185),
            Type = ImageType.Png
        };
        string imageData = ResourceStringLoader.LookupString(1372467197) + base64;
        e.noa = postLocationImage;
        e.nob = imageData;
    }
    /// <summary>
    /// Returns without touching nod when the active view is not 3D or has no active section box.
    /// Otherwise it builds one plane per box face with an outward normal. For Min (0,0,0) and Max
    /// (10,4,2), the centre is (5,2,1), the -X plane passes through x=0 and the +Z plane through
    /// z=2.
    /// </summary>
    public static void CollectSectionBoxPlanes(this RevitExtensionHost.bbp e, UIDocument o)
    {
        if (!(o.ActiveView is View3D c)) return;
        if (!c.IsSectionBoxActive) return;
        BoundingBoxXYZ boundingBoxXYZ = c.GetSectionBox();
        ProjectPosition projectPosition = RevitHelpers.GetOriginProjectPosition(o.Document);
        XYZ xyz = (boundingBoxXYZ.Min + boundingBoxXYZ.Max) / 2.0;
        double halfX = Math.Abs(boundingBoxXYZ.Min.X - boundingBoxXYZ.Max.X) / 2.0;
        double halfY = Math.Abs(boundingBoxXYZ.Min.Y - boundingBoxXYZ.Max.Y) / 2.0;
        double halfZ = Math.Abs(boundingBoxXYZ.Min.Z - boundingBoxXYZ.Max.Z) / 2.0;
        // Each point sets only the coordinate along its own normal, which is enough to place it on
        // that face's plane in the box's local coordinates.
        XYZ nziPos = new XYZ(xyz.X - halfX, 0.0, 0.0);
        XYZ nziDir = new XYZ(-1.0, 0.0, 0.0);
        XYZ bsiPos = new XYZ(xyz.X + halfX, 0.0, 0.0);
        XYZ bsiDir = new XYZ(1.0, 0.0, 0.0);
        XYZ nsuPos = new XYZ(0.0, xyz.Y - halfY, 0.0);
        XYZ nsuDir = new XYZ(0.0, -1.0, 0.0);
        XYZ auzPos = new XYZ(0.0, xyz.Y + halfY, 0.0);
        XYZ auzDir = new XYZ(0.0, 1.0, 0.0);
        XYZ ddiPos = new XYZ(0.0, 0.0, xyz.Z - halfZ);
        XYZ diDir = new XYZ(0.0, 0.0, -1.0);
        XYZ iPos = new XYZ(0.0, 0.0, xyz.Z + halfZ);
        XYZ dPos = new XYZ(0.0, 0.0, 1.0);
        // A new list replaces any earlier one, in the order -X, +X, -Y, +Y, -Z, +Z.
        e.nod = new List<BoxCommentLocationModelClippingPlane>();
        e.nod.Add(CreateClippingPlane(boundingBoxXYZ.Transform, nziPos, nziDir, projectPosition));
        e.nod.Add(CreateClippingPlane(boundingBoxXYZ.Transform, bsiPos, bsiDir, projectPosition));
        e.nod.Add(CreateClippingPlane(boundingBoxXYZ.Transform, nsuPos, nsuDir, projectPosition));
        e.nod.Add(CreateClippingPlane(boundingBoxXYZ.Transform, auzPos, auzDir, projectPosition));
        e.nod.Add(CreateClippingPlane(boundingBoxXYZ.Transform, ddiPos, diDir, projectPosition));
        e.nod.Add(CreateClippingPlane(boundingBoxXYZ.Transform, iPos, dPos, projectPosition));
    }
    /// <summary>
    /// OfPoint includes the box transform's translation but OfVector does not, so only the location
    /// gets the project shift and scale, and the direction is only rotated and normalized.
    /// </summary>
    private static BoxCommentLocationModelClippingPlane CreateClippingPlane(Transform e, XYZ o, XYZ x, ProjectPosition y)
    {
        Vector32 location = ToProjectCoordinates(e.OfPoint(o), y);
        Vector32 point = RotateToProjectLocal(e.OfVector(x), y.Angle);
        point = point.Normalize();
        return new BoxCommentLocationModelClippingPlane
        {
            Location = location,
            Direction = point
        };
    }
    /// <summary>
    /// Holds the converted point and two direction vectors that ToLocalCoordinates returns; the
    /// setters are private, so the values are fixed after construction.
    /// </summary>
    public struct ProjectAxes
    {
        private XYZ axisX;
        private XYZ axisY;
        private XYZ axisZ;
        public ProjectAxes(XYZ e, XYZ o, XYZ x) : this()
        {
            SetAxisX(e);
            SetAxisY(o);
            SetAxisZ(x);
        }
        public XYZ GetAxisX() => axisX;
        private void SetAxisX(XYZ e) => axisX = e;
        public XYZ GetAxisY() => axisY;
        private void SetAxisY(XYZ e) => axisY = e;
        public XYZ GetAxisZ() => axisZ;
        private void SetAxisZ(XYZ e) => axisZ = e;
    }
}
