/*
 * Captures the active Revit 3D view into a BoxCommentLocation and converts coordinates between
 * Revit and the viewer's model space. ApplyViewCamera reads the view's zoom corners and
 * orientation, maps them through BuildCameraPoints, and stores either a perspective or an
 * orthographic viewpoint. AttachViewImage adds a PNG render of the current view, and
 * AttachSectionBoxPlanes adds six clipping planes taken from an active section box. ToProjectPoint
 * and ProjectDirection map Revit feet into meters and viewer axes using the document's project
 * position. TransformToProjectFrame, RotatePointAngle and ConvertPointTriple apply the reverse
 * steps, so each pair must change together.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Comments.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Helper to generate a camera position corresponding to the
/// current active 3d view.
/// </summary>
internal static class ViewCameraExporter
{
    /// <summary>
    /// Width over height of the active view's window rectangle; for example, 1600 by 900 pixels
    /// gives about 1.78. Single throws unless exactly one open UI view matches the active view.
    /// </summary>
    private static double GetAspectRatio(UIDocument uidoc)
    {
        var rect = uidoc.GetOpenUIViews()
           .Single(v => v.ViewId == uidoc.ActiveGraphicalView.Id).GetWindowRectangle();
        return (double)(rect.Right - rect.Left) / (double)(rect.Bottom - rect.Top);
    }

    /// <summary>
    /// Add current viewing camera to given model
    /// </summary>
    /// <param name="model">Model to add camera data to.</param>
    public static void ApplyViewCamera(this RequestTypes.BoxCommentLocation model, UIDocument uidoc)
    {
        // Only 3D views carry a camera orientation, so any other active view throws.
        var activeViewAsView3d = uidoc.ActiveGraphicalView as View3D
            ?? throw new ArgumentException(StringTable.kjf(1874189136));
        var document = activeViewAsView3d.Document;
        var activeView = uidoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == activeViewAsView3d.Id);
        // The two zoom corners span the visible area, and their midpoint becomes the camera
        // target; for example, corners (0,0,0) and (10,4,2) give the target (5,2,1).
        var zoomCorners = activeView.GetZoomCorners();
        XYZ zoomCorner0 = zoomCorners[0];
        XYZ zoomCorner1 = zoomCorners[1];

        var projectPosition = RevitDocumentHelpers.GetOriginPosition(document);
        FileLogger.Debug(
            $"{StringTable.kjf(1874189176)}{projectPosition.NorthSouth}{StringTable.kjf(1874189118)}{projectPosition.EastWest}{StringTable.kjf(1874189100)}{projectPosition.Elevation}{StringTable.kjf(1874189017)}{projectPosition.Angle}", null);

        ViewOrientation3D orientation = activeViewAsView3d.GetOrientation();
        XYZ viewingDirection = orientation.ForwardDirection;
        XYZ upDirection = orientation.UpDirection;
        // Forward crossed with up gives the screen's horizontal axis, which the orthographic width
        // is measured along.
        XYZ rightDirection = viewingDirection.CrossProduct(upDirection);
        double x = (zoomCorner0.X + zoomCorner1.X) / 2.0;
        double y = (zoomCorner0.Y + zoomCorner1.Y) / 2.0;
        double z = (zoomCorner0.Z + zoomCorner1.Z) / 2.0;
        XYZ target = new XYZ(x, y, z);
        XYZ lookDirection = viewingDirection;
        XYZ upVector = upDirection;
        double aspectRatio = GetAspectRatio(uidoc);
        // A fixed 45 field of view is used for every perspective view; width stays 0 for
        // perspective views and is set only for orthographic ones.
        double fov = (45.0);
        double width = 0;
        string test = $"{StringTable.kjf(1874189002)}{projectPosition}{StringTable.kjf(1874188945)}{target}{StringTable.kjf(1874188986)}{lookDirection}{StringTable.kjf(1874188965)}{upVector}";
        FileLogger.Debug(test, null);

        // Width is half the smaller extent of the corner diagonal, measured along up and along
        // right. Example: a diagonal spanning 20 to the right and 10 upward gives a width of 5.
        if (!activeViewAsView3d.IsPerspective)
        {
            XYZ diag = zoomCorner0 - zoomCorner1;
            double widthA = Math.Abs(diag.DotProduct(upDirection));
            double widthB = Math.Abs(diag.DotProduct(rightDirection));
            width = (0.5 * Math.Min(widthA, widthB));
        }

        // The matrix holds the target, view and up vectors already in viewer space; both viewpoint
        // kinds read its parts back in Z, X, Y order.
        Matrix3 pstTransform = BuildCameraPoints(target, lookDirection, upVector,
            projectPosition);

        if (activeViewAsView3d.IsPerspective)
        {
            model.Viewpoint = new ToleranceSetting(
                pstTransform.GetZAxis(), pstTransform.GetXAxis(), pstTransform.GetYAxis(),
                aspectRatio, fov);
        }
        else
        {
            model.Viewpoint = new ScaledMeasure(
                pstTransform.GetZAxis(), pstTransform.GetXAxis(), pstTransform.GetYAxis(),
                aspectRatio, width);
        }

        FileLogger.Debug(
            $"{StringTable.kjf(1874188881)}{projectPosition}{StringTable.kjf(1874188945)}{pstTransform.GetXAxis()}{StringTable.kjf(1874188986)}{pstTransform.GetYAxis()}{StringTable.kjf(1874188965)}{pstTransform.GetZAxis()}", null);
    }

    /// <summary>
    /// Transforms unit aligned point and vectors from the Revit model to the viewer's unit aligned
    /// model space.
    /// </summary>
    /// <param name="unitAlignedTargetLoc">Revit position xyz</param>
    /// <param name="viewDirection">Revit main viewing direction</param>
    /// <param name="upDirection">Revit view vertical direction</param>
    /// <param name="position">Revit project position</param>
    /// <returns>Transformed position, viewing direction and up direction.</returns>
    public static Matrix3 BuildCameraPoints(XYZ unitAlignedTargetLoc, XYZ viewDirection,
        XYZ upDirection,
        ProjectPosition position)
    {
        // The target needs the full point transform, with offset and meter scaling, while the two
        // directions only need rotation and are normalized afterwards.
        Vector32 pcam = ToProjectPoint(unitAlignedTargetLoc, position);

        Vector32 pview = ProjectDirection(viewDirection, position.Angle);
        Vector32 pup = ProjectDirection(upDirection, position.Angle);
        pview.Normalize();
        pup.Normalize();
        return new Matrix3(pcam, pview, pup);
    }

    /// <summary>
    /// Transforms a position and two directions from the viewer's model space back to Revit.
    /// </summary>
    public static PointTriple ConvertPointTriple(Vector32 position, Vector32 direction, Vector32 up, ProjectPosition projectPosition)
    {
        // Swaps Y and Z and negates the new Z, turning the viewer's Y-up axes back into Z-up ones.
        // Position, direction and up are all swapped.
        position = new Vector32(position.X, position.Z, -position.Y);
        direction = new Vector32(direction.X, direction.Z, -direction.Y);
        up = new Vector32(up.X, up.Z, -up.Y);
        // Position gets the full inverse point transform, with offset and feet scaling, while
        // direction and up only have the project rotation undone.
        position = TransformToProjectFrame(position, projectPosition);
        direction = RotatePointAngle(direction, projectPosition.Angle);
        up = RotatePointAngle(up, projectPosition.Angle);
        return new PointTriple(PointExtensions.ToXYZ(position), PointExtensions.ToXYZ(direction), PointExtensions.ToXYZ(up));
    }

    /// <summary>
    /// Transforms a Revit direction into the viewer's model space, rotated by the project angle.
    /// </summary>
    public static Vector32 ProjectDirection(XYZ innv, double angle)
    {
        // Reorders the Revit components with YZX, rotates by the project angle, and then applies a
        // quarter turn; unlike ToProjectPoint, no offset or scaling is applied.
        double rotAngle = Math.PI / 2;
        Vector32 invd = PointExtensions.ToPoint(innv).YZX;
        Vector32 v = Matrix4x4.CreateRotationY(angle).TransformPoint(invd);
        return Matrix4x4.CreateRotationY(rotAngle).TransformPoint(v);
    }

    /// <summary>
    /// Rotates a direction back by the project angle.
    /// </summary>
    public static Vector32 RotatePointAngle(Vector32 innv, double angle)
    {
        // Undoes ProjectDirection in reverse order: the quarter turn first, then the project
        // angle, then ZXY to restore Revit's component order.
        Vector32 v = Matrix4x4.CreateRotationY(-Math.PI / 2).TransformPoint(innv);
        return Matrix4x4.CreateRotationY(-angle).TransformPoint(v).ZXY;
    }

    /// <summary>
    /// Transforms a point in meters from the viewer's model space back to Revit feet,
    /// undoing the project position of the Revit model.
    /// </summary>
    public static Vector32 TransformToProjectFrame(Vector32 innv, ProjectPosition position)
    {
        // Reverses ToProjectPoint step by step: meters to feet (2 m becomes about 6.56 ft), undo
        // the quarter turn, subtract the project offset, undo the project angle, and reorder with
        // ZXY. A change to either method needs a matching change in the other.
        int sign = -1;
        double eastWest = -1 * position.EastWest;
        double northSouth = sign * position.NorthSouth;
        double elevation = sign * position.Elevation;
        double angle = sign * position.Angle;
        double rotAngle = sign * Math.PI * 0.5;

        Vector32 tra = new Vector32(northSouth, elevation, eastWest);
        Vector32 v = innv * 3.280839895013123;
        Vector32 vr = Matrix4x4.CreateRotationY(rotAngle).TransformPoint(v);
        vr += tra;
        return Matrix4x4.CreateRotationY(angle).TransformPoint(vr).ZXY;
    }

    /// <summary>
    /// Transform from Revit xyz feet to X, Y, Z unit meters taking into account the project position of Revit model.
    /// </summary>
    /// <param name="innv"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    public static Vector32 ToProjectPoint(XYZ innv, ProjectPosition position)
    {
        // Order matters: reorder the axes with YZX, rotate by the project angle, add the offset in
        // north-south, elevation, east-west order, turn a quarter around Y, then convert feet to
        // meters. With zero offset, a point 10 ft from the origin ends up 3.048 m from it.
        Vector32 xyz = PointExtensions.ToPoint(innv);

        double eastWest = position.EastWest;
        double northSouth = position.NorthSouth;
        double elevation = position.Elevation;
        double angle = position.Angle;

        double rotAngle = Math.PI / 2;

        Vector32 tra = new Vector32(northSouth, elevation, eastWest);
        Vector32 v = xyz.YZX;
        Vector32 vr = Matrix4x4.CreateRotationY(angle).TransformPoint(v);
        vr += tra;
        vr = Matrix4x4.CreateRotationY(rotAngle).TransformPoint(vr);
        vr *= 0.3048;
        return vr;
    }

    public static void AttachViewImage(this RequestTypes.BoxCommentLocation scb, UIDocument uidoc)
    {
        var document = uidoc.Document;
        //Get Image
        var tempViewPath = SessionFolders.CreateTempFile(StringTable.kjf(1874188825));
        var imgOpt = new ImageExportOptions
        {
            PixelSize = 1280,
            FilePath = tempViewPath,
            ZoomType = ZoomFitType.FitToPage,
            FitDirection = FitDirectionType.Horizontal,
            HLRandWFViewsFileType = ImageFileType.PNG,
            ShadowViewsFileType = ImageFileType.PNG,
            ImageResolution = ImageResolution.DPI_600,
            ExportRange = Autodesk.Revit.DB.ExportRange.CurrentView
        };
        document.ExportImage(imgOpt);
        var imageBytes = File.ReadAllBytes(tempViewPath);
        var base64Data = Convert.ToBase64String(imageBytes);
        File.Delete(tempViewPath);
        var locationImage = new PostLocationImage()
        {
            Data = imageBytes,
            FileName = StringTable.kjf(1874188815),
            Type = Calbedex.Plugins.Core.Comments.Models.ImageType.Png,
        };

        // The same bytes are stored twice: raw in Image, and as prefixed base64 text in Text.
        string imageData = StringTable.kjf(1874188803) + base64Data;
        scb.Image = locationImage;
        scb.Text = imageData;
    }

    public static void AttachSectionBoxPlanes(this RequestTypes.BoxCommentLocation scb, UIDocument uidoc)
    {
        // Get current section box settings
        var revitView = uidoc.ActiveView as View3D;
        // Without a 3D view or an active section box, ClippingPlanes is left as it was.
        if (revitView == null) { return; }
        if (!revitView.IsSectionBoxActive) { return; } //do not apply if no section box used

        BoundingBoxXYZ sbox = revitView.GetSectionBox();

        ProjectPosition pp = RevitDocumentHelpers.GetOriginPosition(uidoc.Document);

        // Computes the center and half extents; Abs keeps each half extent positive. Example: Min
        // (0,0,0) and Max (4,2,6) give the center (2,1,3) and dx 2, so the two x planes pass
        // through x = 0 and x = 4.
        XYZ boxCenter = (sbox.Min + sbox.Max) / 2.0;
        double dx = Math.Abs(sbox.Min.X - sbox.Max.X) / 2.0;
        double dy = Math.Abs(sbox.Min.Y - sbox.Max.Y) / 2.0;
        double dz = Math.Abs(sbox.Min.Z - sbox.Max.Z) / 2.0;

        // Each plane point sets only its own axis; the other coordinates can stay zero because a
        // plane with an axis-aligned normal depends only on that one coordinate. All normals point
        // outward from the box.
        XYZ xMin = new XYZ(boxCenter.X - dx, 0, 0);
        XYZ xMinNormal = new XYZ(-1, 0, 0);
        XYZ xMax = new XYZ(boxCenter.X + dx, 0, 0);
        XYZ xMaxNormal = new XYZ(1, 0, 0);

        XYZ yMin = new XYZ(0, boxCenter.Y - dy, 0);
        XYZ yMinNormal = new XYZ(0, -1, 0);
        XYZ yMax = new XYZ(0, boxCenter.Y + dy, 0);
        XYZ yMaxNormal = new XYZ(0, 1, 0);

        XYZ zMin = new XYZ(0, 0, boxCenter.Z - dz);
        XYZ zMinNormal = new XYZ(0, 0, -1);
        XYZ zMax = new XYZ(0, 0, boxCenter.Z + dz);
        XYZ zMaxNormal = new XYZ(0, 0, 1);

        // A new list replaces any earlier planes, and the six planes are added as min/max pairs
        // for X, Y and Z.
        scb.ClippingPlanes = new List<BoxCommentLocationModelClippingPlane>();
        scb.ClippingPlanes.Add(GetClippingPlane(sbox.Transform, xMin, xMinNormal, pp));
        scb.ClippingPlanes.Add(GetClippingPlane(sbox.Transform, xMax, xMaxNormal, pp));

        scb.ClippingPlanes.Add(GetClippingPlane(sbox.Transform, yMin, yMinNormal, pp));
        scb.ClippingPlanes.Add(GetClippingPlane(sbox.Transform, yMax, yMaxNormal, pp));

        scb.ClippingPlanes.Add(GetClippingPlane(sbox.Transform, zMin, zMinNormal, pp));
        scb.ClippingPlanes.Add(GetClippingPlane(sbox.Transform, zMax, zMaxNormal, pp));
    }

    /// <summary>
    /// Points are in the section box's own coordinates, so the box transform maps them into the
    /// model first: OfPoint moves the location, while OfVector only rotates the normal. The same
    /// point and direction conversions used for the camera are then applied.
    /// </summary>
    private static BoxCommentLocationModelClippingPlane GetClippingPlane(Transform transform, XYZ pto, XYZ normal, ProjectPosition pp)
    {
        // project location to model space (in meters)
        Vector32 pt_tm = ToProjectPoint(transform.OfPoint(pto), pp);

        // project normal to model space (normalized)
        Vector32 normal_tm = ProjectDirection(transform.OfVector(normal), pp.Angle);
        normal_tm = normal_tm.Normalize();

        return new BoxCommentLocationModelClippingPlane()
        {
            Location = pt_tm,
            Direction = normal_tm
        };
    }

    /// <summary>
    /// Holds three XYZ values that are fixed at construction through private setters;
    /// ConvertPointTriple fills them as position, direction and up.
    /// </summary>
    public struct PointTriple
    {
        private XYZ _first;
        private XYZ _second;
        private XYZ _third;

        public PointTriple(XYZ first, XYZ second, XYZ third)
        {
            setFirst(first);
            setSecond(second);
            setThird(third);
        }

        public XYZ GetFirst() { return _first; }
        public XYZ GetSecond() { return _second; }
        public XYZ GetThird() { return _third; }

        private void setFirst(XYZ p) { _first = p; }
        private void setSecond(XYZ p) { _second = p; }
        private void setThird(XYZ p) { _third = p; }
    }
}
