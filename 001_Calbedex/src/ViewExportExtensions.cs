/*
 * Extension methods that fill an ExportContext from the active Revit view: a camera built from the
 * zoom corners and view orientation, a PNG snapshot of the current view, and six clipping planes
 * from an active section box. Points reach the exported frame through ToSurveyPoint, which applies
 * the project position offsets and RotationX transforms and then scales feet to meters. Directions
 * take the same rotations through RotateToLocal but get no translation or scaling.
 * ToSharedCoordinates and UnrotatePoint run these steps backwards, and ConvertToPoints uses them
 * to bring exported vectors back. Each of the three ExportContext methods writes its own members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core;
using Calbedex.Plugins.Core.RPC;
using ProjectPosition = Autodesk.Revit.DB.ProjectPosition;
using UIDocument = Autodesk.Revit.UI.UIDocument;

internal static class ViewExportExtensions
{
    // Hent skærmforholdet (aspect ratio) af det aktive view. Bruges til at wrappe crop-boxen korrekt.
    private static double GetRevitViewAspectRatio(UIDocument uiDoc)
    {
        // Single throws unless exactly one open UI view shows the active graphical view, so the
        // ratio only exists while that view is open in a window.
        var openView = uiDoc.GetOpenUIViews().Single(x => x.ViewId == uiDoc.ActiveGraphicalView.Id);

        var windowRectangle = openView.GetWindowRectangle(); 
        // Width over height in window pixels; the cast keeps the fraction, so a 1600 by 900 window
        // gives about 1.78 instead of 1, and a zero-height window gives infinity rather than an
        // exception.
        return (double)(windowRectangle.Right - windowRectangle.Left) / (windowRectangle.Bottom - windowRectangle.Top);
    }

    /// <summary>
    /// Finder location og retning, som udgør viewet i app'en.
    /// Hvis det aktive view er en perspektivvisning er det en kameraposition og retningen den peger, dvs. to vektorer.
    /// Hvis det aktive view er et ortografisk view er det en position som fortæller hvor den viste plan er, samt en retning den vender mod.
    /// Herunder findes også zoomniveau som et bredde.højde forhold, hvorefter konvertering til næste vektor i pipelinen
    /// Skal udregne hvor kameraet er, samt kigger i meters, ikke feet som konverteringen foregår i.
    /// </summary>
    public static void SetCameraFromView(this ExportContext boxCommentLocation, UIDocument uiDoc)
    {
        // Only a 3D view supplies the orientation and perspective flag used below; any other
        // active view throws before the context is touched.
        var doc = uiDoc.ActiveGraphicalView as View3D;
        if (doc == null)
        {
            throw new ArgumentException("Man bør være i 3D til forrangen af disse start, og dermed til at hente daten");
        }

        // The two zoom corners are opposite corners of the visible region in model coordinates,
        // and their midpoint becomes the camera position.
        var corners = uiDoc.GetOpenUIViews().FirstOrDefault(x => x.ViewId == doc.Id).GetZoomCorners();
        var p1 = corners[0];
        var p2 = corners[1];
        var p3 = p1;
        var p4 = p2;

        var doc2 = doc.Document;

        // The project position at the origin supplies the offsets and angle used by every
        // conversion below.
        var projectPosition = RevitElementHelpers.GetProjectPositionAtOrigin(doc2);
        Logger.WriteToLog(string.Format("Product position {0} {1} {2} {3}", projectPosition.NorthSouth, projectPosition.EastWest, projectPosition.Elevation, projectPosition.Angle), null);
        var orientation = doc.GetOrientation();
        var peger = orientation.ForwardDirection;
        var op = orientation.UpDirection;
        // Forward crossed with up gives the sideways axis, used only to measure the orthographic
        // extent.
        var skrå = peger.CrossProduct(op);

        var midtX = (p3.X + p4.X) / 2;
        var midtY = (p3.Y + p4.Y) / 2;
        var midtZ = (p3.Z + p4.Z) / 2;
        var midt = new XYZ(midtX, midtY, midtZ);

        var pegerVektor = peger;
        // Holds the view's up direction, which BuildViewFrame receives as its up vector.
        var højreVektor = op;

        var højde = GetRevitViewAspectRatio(uiDoc);

        var radPåBilledet = 45d;
        var dybdeVektor = 0.0d;

        Logger.WriteToLog(string.Format("projectpos {0} midt {1} højre {2} op {3}",projectPosition,midt,pegerVektor,højreVektor), null);
        // Orthographic views need an extent: the corner diagonal is projected on the up and
        // sideways axes, each is halved, and the smaller is kept. A diagonal spanning 40 sideways
        // and 20 upward gives 10 and 20, so 10 is used. The value stays in model units with no
        // meter conversion; perspective views keep 0.
        if (!doc.IsPerspective)
        {
            var bredde_og_dybde_vektor = p3 - p4;
            var dybde1 = .5 * Math.Abs(bredde_og_dybde_vektor.DotProduct(op));
            var dybde2 = .5 * Math.Abs(bredde_og_dybde_vektor.DotProduct(skrå));
            dybdeVektor = Math.Min(dybde1, dybde2);
        }

        // The frame is built once, and its three axes feed whichever camera type matches the
        // view's projection.
        var forhold = BuildViewFrame(midt, pegerVektor, højreVektor, projectPosition);
        if (doc.IsPerspective)
        {
            boxCommentLocation.ViewBox = new AngleOffsetConstraint(
                forhold.GetZAxis(), forhold.GetXAxis(), forhold.GetYAxis(), højde, radPåBilledet);
        }
        else
        {

            boxCommentLocation.ViewBox = new OrthographicCamera(
                forhold.GetZAxis(), forhold.GetXAxis(), forhold.GetYAxis(), højde, dybdeVektor);
        }

        Logger.WriteToLog( string.Format("DataForCropBox: up {0} forhold {1} zoom {2} cam {3}", projectPosition, forhold.GetXAxis(), forhold.GetYAxis(), forhold.GetZAxis()), null);
    }

    /// <summary>
    /// The camera point goes through ToSurveyPoint with offset and meter scaling, while the two
    /// directions only get the rotations and are normalized, because shifting or scaling a
    /// direction would change it.
    /// </summary>
    public static OrthoBasis BuildViewFrame(XYZ camerapos, XYZ direction, XYZ up, ProjectPosition pp)
    {
        var kameraPostion = ToSurveyPoint(camerapos, pp);

        var dir = RotateToLocal(direction, pp.Angle);
        var op = RotateToLocal(up, pp.Angle);

        return new OrthoBasis(kameraPostion, dir.Normalize(), op.Normalize());
    }

    /// <summary>
    /// Holder for what ConvertToPoints returns: one converted point followed by two converted
    /// directions. A default instance holds three nulls.
    /// </summary>
    public struct ViewAxisPoints
    {
        private XYZ first;
        private XYZ second;
        private XYZ third;

        public ViewAxisPoints(XYZ v1, XYZ v2, XYZ v3)
        {
            first = v1;
            second = v2;
            third = v3;
        }

        public XYZ GetFirst()
        {
            return first;
        }

        public XYZ GetSecond()
        {
            return second;
        }

        public XYZ GetThird()
        {
            return third;
        }
    }

    /// <summary>
    /// Each incoming vector is first reordered to (X, Z, -Y); the first is then converted back as a
    /// point by ToSharedCoordinates, the other two only unrotated as directions.
    /// </summary>
    public static ViewAxisPoints ConvertToPoints(Vector3 vertex1, Vector3 vertex2, Vector3 vertex3, ProjectPosition pp)
    {
        var v1 = new Vector3(vertex1.X, vertex1.Z, -vertex1.Y);
        var v2 = new Vector3(vertex2.X, vertex2.Z, -vertex2.Y);
        vertex3 = new Vector3(vertex3.X, vertex3.Z, -vertex3.Y);

        v1 = ToSharedCoordinates(v1, pp);
        v2 = UnrotatePoint(v2, pp.Angle);
        vertex3 = UnrotatePoint(vertex3, pp.Angle);

        return new ViewAxisPoints(XyzConversions.ToXyz(v1), XyzConversions.ToXyz(v2), XyzConversions.ToXyz(vertex3));
    }

    /// <summary>
    /// Direction counterpart of ToSurveyPoint: reorder to YZX, apply RotationX with the project
    /// angle, then RotationX by a quarter turn, with no offset and no unit scaling.
    /// </summary>
    public static Vector3 RotateToLocal(XYZ xyz, double angle)
    {
        var v = XyzConversions.ToPoint(xyz);
        var v1 = Identifier.RotationX(angle).Transform(v.YZX);
        return Identifier.RotationX(Math.PI / 2).Transform(v1);
    }

    /// <summary>
    /// Applies RotateToLocal's steps in reverse with negated angles; ZXY undoes the YZX reorder,
    /// since YZX turns (1,2,3) into (2,3,1) and ZXY turns that back into (1,2,3).
    /// </summary>
    public static Vector3 UnrotatePoint(Vector3 vec, double angle)
    {
        var v1 = Identifier.RotationX(-1.0 * Math.PI / 2).Transform(vec);
        return Identifier.RotationX(-angle).Transform(v1).ZXY;
    }

    /// <summary>
    /// Inverse of ToSurveyPoint: 3.280839895013123 equals 1/0.3048 and turns meters back into feet,
    /// then the quarter turn is undone, the negated offset added, the project angle undone and the
    /// YZX reorder reversed.
    /// </summary>
    public static Vector3 ToSharedCoordinates(Vector3 point, ProjectPosition pp)
    {
        var EW = -1 * pp.EastWest;
        var NS = -1 * pp.NorthSouth;
        var elev = -1 * pp.Elevation;
        var angle = -1 * pp.Angle;

        var trans = new Vector3(NS, elev, EW);
        var cr = point * 3.280839895013123;
        var rotcr = Identifier.RotationX(-1 * Math.PI * 0.5).Transform(cr);
        rotcr += trans;
        return Identifier.RotationX(angle).Transform(rotcr).ZXY;
    }

    public static Vector3 ToSurveyPoint(XYZ point, ProjectPosition pp)
    {
        var p = XyzConversions.ToPoint(point);
        var EW = pp.EastWest;
        var NS = pp.NorthSouth;
        var elev = pp.Elevation;
        var angle = pp.Angle;

        var trans = new Vector3(NS, elev, EW);
        // The offset is added after the angle step and before the quarter turn and scaling, so it
        // must be in the same feet units as the point, ordered north-south, elevation, east-west
        // to match the YZX reorder.
        var transrotcr = Identifier.RotationX(angle).Transform(p.YZX);
        transrotcr += trans;
        var matrotpos = Identifier.RotationX(Math.PI / 2).Transform(transrotcr);
        // Feet to meters comes last, so 10 feet becomes 3.048.
        matrotpos *= 0.3048;
        return matrotpos;
    }

    public static void ExportViewImage(this ExportContext boxCommentLocation, UIDocument uiDoc)
    {
        // Every export uses this same base name; TempFiles.CreateUniqueId builds the path actually
        // written, and the short name is what the package reports.
        const string FileName = "zxcv.png";
        var shortFileName = FileName;
        var doc = uiDoc.Document;
        var path = TempFiles.CreateUniqueId(FileName);

        // PNG is set for both hidden-line or wireframe and shadowed views, so any visual style
        // gives a PNG 1280 pixels wide.
        var options = new Autodesk.Revit.DB.ImageExportOptions
        {
            PixelSize = 1280,
            FilePath = path,
            ZoomType = Autodesk.Revit.DB.ZoomFitType.FitToPage,
            FitDirection = Autodesk.Revit.DB.FitDirectionType.Horizontal,
            HLRandWFViewsFileType = Autodesk.Revit.DB.ImageFileType.PNG,
            ShadowViewsFileType = Autodesk.Revit.DB.ImageFileType.PNG,
            ImageResolution = Autodesk.Revit.DB.ImageResolution.DPI_600,
            ExportRange = Autodesk.Revit.DB.ExportRange.CurrentView
        };

        doc.ExportImage(options);

        // The file is read whole and deleted right away, so afterwards the image exists only in
        // memory: as raw bytes in the package and as a base64 data URI.
        var bytes = System.IO.File.ReadAllBytes(path);

        var pngAsBase64 = Convert.ToBase64String(bytes);

        System.IO.File.Delete(path);

        var locationClippingPlane2 = new PostLocationImage()
        {
            Data = bytes,
            FileName = shortFileName,
            Type = LocationImageTypeEnum.Location3D
        };

        var inlineImage2 = $"data:image/png;base64,{pngAsBase64}";

        boxCommentLocation.CameraPackage = locationClippingPlane2;
        boxCommentLocation.CameraImage = inlineImage2;
    }

    public static void ApplySectionBoxClipping(this ExportContext boxCommentLocation, UIDocument uiDoc)
    {
        // Returns without change when the active view is not 3D or its section box is off, leaving
        // any earlier ClippingPlanes in place.
        var view3D = uiDoc.ActiveView as View3D;

        if (!(view3D is View3D))
            return;

        if (!view3D.IsSectionBoxActive)
            return;

        var allActiveClippingPlanes = view3D.GetSectionBox();

        var projectPosition = RevitElementHelpers.GetProjectPositionAtOrigin(uiDoc.Document);

        // Min and Max are in the box's own coordinates; center and half extents are found there,
        // and the box Transform maps each plane to the model. Min.X of -5 and Max.X of 15 give
        // center 5 and w 10, so the X planes sit at -5 and 15.
        var center = (allActiveClippingPlanes.Min + allActiveClippingPlanes.Max) / 2.0;

        var w = Math.Abs(allActiveClippingPlanes.Min.X - allActiveClippingPlanes.Max.X) / 2.0;
        var d = Math.Abs(allActiveClippingPlanes.Min.Y - allActiveClippingPlanes.Max.Y) / 2.0;
        var h = Math.Abs(allActiveClippingPlanes.Min.Z - allActiveClippingPlanes.Max.Z) / 2.0;


        // A plane needs only one point on it, so the coordinates off its axis stay 0, and each
        // direction is that face's outward normal.
        var pos1 = new XYZ(center.X - w, .0, .0);
        var dir1 = new XYZ(-1, 0, 0);
        var pos2 = new XYZ(center.X + w, .0, .0);
        var dir2 = new XYZ(1, 0, 0);

        var pos3 = new XYZ(.0, center.Y - d, .0);
        var dir3 = new XYZ(.0, -1, .0);
        var pos4 = new XYZ(.0, center.Y + d, .0);
        var dir4 = new XYZ(.0, 1, .0);

        var pos5 = new XYZ(.0, .0, center.Z - h);
        var dir5 = new XYZ(.0, .0, -1);
        var pos6 = new XYZ(.0, .0, center.Z + h);
        var dir6 = new XYZ(.0, .0, 1);


        // Planes go in as pairs in the order -X, +X, -Y, +Y, -Z, +Z, and the new list replaces any
        // earlier one.
        var clippingPlanes = new List<BoxCommentLocationModelClippingPlane>();

        clippingPlanes.Add(CreateBoxCommentLocationModelClippingPlane(allActiveClippingPlanes.Transform, pos1, dir1, projectPosition));
        clippingPlanes.Add(CreateBoxCommentLocationModelClippingPlane(allActiveClippingPlanes.Transform, pos2, dir2, projectPosition));

        clippingPlanes.Add(CreateBoxCommentLocationModelClippingPlane(allActiveClippingPlanes.Transform, pos3, dir3, projectPosition));
        clippingPlanes.Add(CreateBoxCommentLocationModelClippingPlane(allActiveClippingPlanes.Transform, pos4, dir4, projectPosition));

        clippingPlanes.Add(CreateBoxCommentLocationModelClippingPlane(allActiveClippingPlanes.Transform, pos5, dir5, projectPosition));
        clippingPlanes.Add(CreateBoxCommentLocationModelClippingPlane(allActiveClippingPlanes.Transform, pos6, dir6, projectPosition));

        boxCommentLocation.ClippingPlanes = clippingPlanes;
    }

    /// <summary>
    /// OfPoint applies the box transform with its translation, OfVector only its rotation, so the
    /// point then takes the point conversion and the normal the direction conversion before being
    /// normalized.
    /// </summary>
    private static BoxCommentLocationModelClippingPlane CreateBoxCommentLocationModelClippingPlane(Transform transform, XYZ pos, XYZ dir, ProjectPosition projectPosition)
    {
        var p1 = ToSurveyPoint(transform.OfPoint(pos), projectPosition);
        var p2 = RotateToLocal(transform.OfVector(dir), projectPosition.Angle);
        p2 = p2.Normalize();

        var plane = new BoxCommentLocationModelClippingPlane() {
            Location = p1,
            Direction = p2
        };

        return plane;
    }
}
