/*
 * Converts the camera and section box of a Revit 3D view into project-based coordinates for a
 * comment location, and captures an image of the current view. ApplyViewLocation reads the zoom
 * corners and orientation of the active view and sends them through BuildProjectedBounds. That
 * method uses ToProjectPoint for positions and RotateToLocal for directions. ProjectPointTriple,
 * ToProjectLocal and RotateBack run the same steps in reverse order to map such data back into
 * Revit coordinates. Each extension method writes its result into the StepController.State passed
 * to it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Comments.Models;
using System.Collections.Generic;
using System.Linq;
using System;

internal static class ViewLocationHelper
{

    /// <summary>
    /// Width divided by height of the window showing the active graphical view, for example 1600 by
    /// 900 pixels gives about 1.78; Single throws unless exactly one open view matches.
    /// </summary>
    private static double GetAspectRatio(UIDocument uidoc)
    {
        var uiview = uidoc.GetOpenUIViews().Single(v => v.ViewId == uidoc.ActiveGraphicalView.Id);
        var rect = uiview.GetWindowRectangle();
        return (double)(rect.Right - rect.Left) / (rect.Bottom - rect.Top);
    }

    /// <summary>
    /// Stores perspective data with a fixed 45 degree field of view, or orthographic data with a
    /// radius, depending on the view type; throws ArgumentException for any non-3D active view.
    /// </summary>
    public static void ApplyViewLocation(this StepController.State state, UIDocument uiDoc)
    {
        if (uiDoc.ActiveGraphicalView is not View3D view) throw new ArgumentException("Not a 3D view");
        var doc = view.Document;

        var uiView = uiDoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == view.Id);
        var zoomCorners = uiView.GetZoomCorners();
        var cameraRight = zoomCorners[0];
        var cameraLeft = zoomCorners[1];

        var projectInfo = DialogSuppressor.GetProjectPosition(doc);
        DiagnosticLogger.LogDebug($"Project position of model: NorthSouth: {projectInfo.NorthSouth}, EastWest: {projectInfo.EastWest}, Elevation: {projectInfo.Elevation}, Angle: {projectInfo.Angle}", null);

        var orientation = view.GetOrientation();
        var forwardDirection = orientation.ForwardDirection;
        var upDirection = orientation.UpDirection;
        var rightDirection = forwardDirection.CrossProduct(upDirection);

        // The midpoint of the two zoom corners is the centre of the visible area and becomes the
        // camera location.
        var midX = (cameraRight.X + cameraLeft.X) / 2;
        var midY = (cameraRight.Y + cameraLeft.Y) / 2;
        var midZ = (cameraRight.Z + cameraLeft.Z) / 2;

        var medianPosition = new XYZ(midX, midY, midZ);

        var viewDirection = forwardDirection;
        var viewUp = upDirection;

        var aspectRatio = GetAspectRatio(uiDoc);
        
        var horizontalFov = 45;

        var orthogonalRadius = 0.0;

        DiagnosticLogger.LogDebug($"Camera info: {projectInfo}, medianPosition: {medianPosition}, viewDirection: {viewDirection}, viewUp: {viewUp}", null);

        // For orthographic views the corner diagonal is measured along the up and right axes, and
        // the smaller half is kept. A diagonal spanning 40 along right and 20 along up gives
        // halfHeight 20, halfWidth 10 and radius 10.
        if (!view.IsPerspective)
        {
            var extremeCorners = cameraRight - cameraLeft;

            var halfWidth = 0.5 * Math.Abs(extremeCorners.DotProduct(upDirection));
            var halfHeight = 0.5 * Math.Abs(extremeCorners.DotProduct(rightDirection));

            orthogonalRadius = Math.Min(halfWidth, halfHeight);
        }

        var cameraTransform = BuildProjectedBounds(medianPosition, viewDirection, viewUp, projectInfo);

        // Both constructors take the converted up vector first, then the location, then the
        // converted view direction.
        if (view.IsPerspective)
        {
            state.CameraData = new OffsetLine(cameraTransform.RotationZ, cameraTransform.Location, cameraTransform.RotationX, aspectRatio, horizontalFov);
        }
        else
        {
            state.CameraData = new OrthographicViewData(cameraTransform.RotationZ, cameraTransform.Location, cameraTransform.RotationX, aspectRatio, orthogonalRadius); 
        }

        DiagnosticLogger.LogDebug($"Current camera info: Projectposition: {projectInfo}, medianPosition: {cameraTransform.Location}, viewDirection: {cameraTransform.RotationX}, viewUp: {cameraTransform.RotationZ}", null); 
    }

    /// <summary>
    /// Only the location is offset and scaled; the two vectors are directions, so they are only
    /// rotated by the project angle.
    /// </summary>
    public static CameraTransform BuildProjectedBounds(XYZ medianPosition, XYZ viewDirection, XYZ viewUp, ProjectPosition projectInfo)
    {
        var location = ToProjectPoint(medianPosition, projectInfo);
        var rotationX = RotateToLocal(viewDirection, projectInfo.Angle);
        var rotationZ = RotateToLocal(viewUp, projectInfo.Angle);

        return new CameraTransform(location, rotationX, rotationZ);
    }

    /// <summary>
    /// Reverses BuildProjectedBounds and returns the location, axisX and axisY, in that order, as
    /// Revit XYZ values.
    /// </summary>
    public static PointTriple ProjectPointTriple(Vector3 location, Vector3 axisX, Vector3 axisY, ProjectPosition projectInfo)
    {
        // Converts a Z-up input to Y-up by mapping (x, y, z) to (x, z, -y). Location, axisX and
        // axisY are all converted this way.
        location = new Vector3(location.X, location.Z, -location.Y);
        axisX = new Vector3(axisX.X, axisX.Z, -axisX.Y);
        axisY = new Vector3(axisY.X, axisY.Z, -axisY.Y);

        location = ToProjectLocal(location, projectInfo);
        axisX = RotateBack(axisX, projectInfo.Angle);
        axisY = RotateBack(axisY, projectInfo.Angle);

        return new PointTriple(RevitPointExtensions.ToXyz(location), RevitPointExtensions.ToXyz(axisX), RevitPointExtensions.ToXyz(axisY));
    }

    /// <summary>
    /// Applies the same Y-up swap and the two rotations as ToProjectPoint, without offset or
    /// scaling, so directions stay consistent with converted points.
    /// </summary>
    public static Vector3 RotateToLocal(XYZ viewDirection, double angle)
    {
        double quaterCircle = Math.PI / 2;
        var viewXYZ = RevitPointExtensions.ToPointData(viewDirection);
        var swapped = viewXYZ.YUp;
        var rotatedZ = Matrix2.Rotation(angle).Transform(swapped);
        return Matrix2.Rotation(quaterCircle).Transform(rotatedZ);
    }

    /// <summary>
    /// Undoes RotateToLocal by rotating by -90 degrees first, then by the negated angle, and then
    /// converting back with ZUp.
    /// </summary>
    public static Vector3 RotateBack(Vector3 vector, double angle)
    {
        var rotated = Matrix2.Rotation(-Math.PI / 2).Transform(vector);
        return Matrix2.Rotation(-angle).Transform(rotated).ZUp;
    }

    /// <summary>
    /// Exact inverse of ToProjectPoint, with each step negated and in reverse order:
    /// 3.280839895013123 is 1 / 0.3048 (metres to feet), then rotate -90 degrees, subtract the
    /// project offset, and rotate by the negated project angle.
    /// </summary>
    public static Vector3 ToProjectLocal(Vector3 point, ProjectPosition projectInfo)
    {
        var position = new Vector3(
            -projectInfo.NorthSouth,
            -projectInfo.Elevation,
            -projectInfo.EastWest);

        var conv = point * 3.280839895013123;

        var converted = Matrix2.Rotation(-Math.PI * 0.5).Transform(conv);

        converted += position;

        return Matrix2.Rotation(-projectInfo.Angle).Transform(converted).ZUp;
    }

    /// <summary>
    /// Order matters: rotate by the project angle, add the NorthSouth/Elevation/EastWest offset,
    /// rotate by 90 degrees, and only then scale by 0.3048 (feet to metres), so the offset is
    /// treated as feet. ToProjectLocal depends on this exact order.
    /// </summary>
    public static Vector3 ToProjectPoint(XYZ xyz, ProjectPosition projectInfo)
    {
        var conv = RevitPointExtensions.ToPointData(xyz);

        var position = new Vector3(
            projectInfo.NorthSouth,
            projectInfo.Elevation,
            projectInfo.EastWest);

        var rotated = Matrix2.Rotation(projectInfo.Angle).Transform(conv.YUp);

        rotated += position;

        rotated = Matrix2.Rotation(Math.PI / 2).Transform(rotated);

        rotated *= 0.3048;

        return rotated;
    }

    /// <summary>
    /// Exports the current view to a temporary PNG, reads it back into memory and then deletes the
    /// file, so the state keeps only the bytes and a base64 data URI.
    /// </summary>
    public static void ExportViewImage(this StepController.State state, UIDocument uiDoc)
    {
        Document doc = uiDoc.Document;

        var fileName = TempFileHelper.GetTempFilePath("RevitImageExport");
        ImageExportOptions imageExportOptions = new ImageExportOptions();
        imageExportOptions.PixelSize = 1280;
        imageExportOptions.FilePath = fileName;
        imageExportOptions.ZoomType = ZoomFitType.FitToPage;
        imageExportOptions.FitDirection = FitDirectionType.Horizontal;
        imageExportOptions.HLRandWFViewsFileType = ImageFileType.PNG;
        imageExportOptions.ShadowViewsFileType = ImageFileType.PNG;
        imageExportOptions.ImageResolution = ImageResolution.DPI_600;
        imageExportOptions.ExportRange = ExportRange.CurrentView;

        doc.ExportImage(imageExportOptions);

        // The bytes have to be read before the temporary file is deleted.
        byte[] imageData = System.IO.File.ReadAllBytes(fileName);
        string base64String = Convert.ToBase64String(imageData);

        System.IO.File.Delete(fileName);

        PostLocationImage locationImage = new PostLocationImage()
        {
            Data = imageData,
            FileName = "image",
            Type = ImageType.PostLocationTypeCommentPosition
        };

        var filePath = $"data:image/jpeg;base64,{base64String}";

        state.LocationImage = locationImage;
        state.ImageFilePath = filePath;
    }

    /// <summary>
    /// Does nothing, and leaves ClippingPlanes unchanged, unless the active view is 3D with an
    /// active section box. Otherwise ClippingPlanes is replaced with six planes in the order -X,
    /// +X, -Y, +Y, -Z, +Z.
    /// </summary>
    public static void AddSectionBoxClippingPlanes(this StepController.State state, UIDocument uiDoc)
    {
        if (uiDoc.ActiveView is not View3D view3D) return;
        if (!view3D.IsSectionBoxActive) return;
        var sectionBox = view3D.GetSectionBox();
        var projectPosition = DialogSuppressor.GetProjectPosition(uiDoc.Document);

        // Midpoint plus or minus the half size gives the face coordinates in box space. With Min.X
        // -5 and Max.X 15 the midpoint is 5 and xSize is 10, so the faces are at -5 and 15.
        var midpoint = (sectionBox.Min + sectionBox.Max) / 2;

        var xSize = Math.Abs(sectionBox.Min.X - sectionBox.Max.X) / 2;
        var ySize = Math.Abs(sectionBox.Min.Y - sectionBox.Max.Y) / 2;
        var zSize = Math.Abs(sectionBox.Min.Z - sectionBox.Max.Z) / 2;

        //X Left
        var location1 = new XYZ(midpoint.X - xSize, 0, 0);
        // Each plane location sets only the coordinate along its own normal. The other coordinates
        // do not change which plane it is, and each normal points away from the box.
        var direction1X = new XYZ(-1, 0, 0);
        //X Right
        var location2 = new XYZ(midpoint.X + xSize, 0, 0);
        var direction2X = new XYZ(1, 0, 0);
        //Y Right
        var location3 = new XYZ(0, midpoint.Y - ySize, 0);
        var direction3Y = new XYZ(0, -1, 0);
        //Y Left
        var location4 = new XYZ(0, midpoint.Y + ySize, 0);
        var direction4Y = new XYZ(0, 1, 0);
        //Z Bottom
        var location5 = new XYZ(0, 0, midpoint.Z - zSize);
        var direction5Z = new XYZ(0, 0, -1);
        //Z Top
        var location6 = new XYZ(0, 0, midpoint.Z + zSize);
        var direction6Z = new XYZ(0, 0, 1);

        state.ClippingPlanes = new List<BoxCommentLocationModelClippingPlane>();

        state.ClippingPlanes.Add(GetPlane(sectionBox.Transform, location1, direction1X, projectPosition));
        state.ClippingPlanes.Add(GetPlane(sectionBox.Transform, location2, direction2X, projectPosition));
        state.ClippingPlanes.Add(GetPlane(sectionBox.Transform, location3, direction3Y, projectPosition));
        state.ClippingPlanes.Add(GetPlane(sectionBox.Transform, location4, direction4Y, projectPosition));
        state.ClippingPlanes.Add(GetPlane(sectionBox.Transform, location5, direction5Z, projectPosition));
        state.ClippingPlanes.Add(GetPlane(sectionBox.Transform, location6, direction6Z, projectPosition));
    }

    /// <summary>
    /// The box transform maps the point with OfPoint and the normal with OfVector, which ignores
    /// translation. The results are then converted with the same rules as the camera data, and the
    /// normal is normalized after rotation.
    /// </summary>
    private static BoxCommentLocationModelClippingPlane GetPlane(Transform transform, XYZ location, XYZ direction, ProjectPosition projectPosition)
    {
        var translatedLocation = ToProjectPoint(transform.OfPoint(location), projectPosition);
        var translatedRotation = RotateToLocal(transform.OfVector(direction), projectPosition.Angle);
        translatedRotation = translatedRotation.Normalize();
        var plane = new BoxCommentLocationModelClippingPlane { Location = translatedLocation, Direction = translatedRotation };
        return plane;
    }

    /// <summary>
    /// Immutable group of three XYZ values set once through the constructor. ProjectPointTriple
    /// fills it with location, axisX and axisY, in that order.
    /// </summary>
    public struct PointTriple
    {
        private XYZ first;
        private XYZ second;
        private XYZ third;

        public PointTriple(XYZ first, XYZ second, XYZ third)
        {
            SetFirst(first);
            SetSecond(second);
            SetThird(third);
        }

        public XYZ GetFirst()
        {
            return first;
        }

        private void SetFirst(XYZ value)
        {
            first = value;
        }

        public XYZ GetSecond()
        {
            return second;
        }

        private void SetSecond(XYZ value)
        {
            second = value;
        }

        public XYZ GetThird()
        {
            return third;
        }

        private void SetThird(XYZ value)
        {
            third = value;
        }
    }
}
