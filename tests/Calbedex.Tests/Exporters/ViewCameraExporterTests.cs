using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Tests.Start;
using Xunit;

namespace Calbedex.Tests.Exporters
{
    public class ViewCameraExporterTests
    {
        private static UIDocument OpenLookingNorth(bool perspective)
        {
            UIDocument uidoc = RevitModel.Open().ActiveUIDocument;
            View3D view = (View3D)uidoc.ActiveGraphicalView;
            view.SetOrientation(new ViewOrientation3D(XYZ.Zero, new XYZ(0, 0, 1), new XYZ(0, 1, 0)));
            if (perspective)
                view.ToggleToPerspective();
            uidoc.GetOpenUIViews()[0].ZoomAndCenterRectangle(XYZ.Zero, new XYZ(12, 0, 8));
            return uidoc;
        }

        // The comment's viewpoint: an orthographic view gives half the smaller zoom extent (8 up,
        // 12 right -> 4), a perspective one the fixed 45 degree field of view; both carry the
        // window's aspect ratio.
        [Theory]
        [InlineData(false, 4.0)]
        [InlineData(true, 45.0)]
        public void ApplyViewCamera_GivesTheViewpointOfTheActive3DView(bool perspective, double value)
        {
            UIDocument uidoc = OpenLookingNorth(perspective);
            var location = new RequestTypes.BoxCommentLocation();

            location.ApplyViewCamera(uidoc);

            Measurement viewpoint = location.Viewpoint;
            Assert.Equal(value, perspective ? ((ToleranceSetting)viewpoint).Tolerance : ((ScaledMeasure)viewpoint).Factor, 9);
            Assert.Equal(1280.0 / 720.0, viewpoint.tolerance.Value, 9);
        }

        [Fact]
        public void ApplyViewCamera_RefusesAViewWithoutACamera_AndWritesNothing()
        {
            UIDocument uidoc = RevitModel.Open().ActiveUIDocument;
            uidoc.ActiveView = new View(uidoc.Document, new ElementId(900), "Level 1", Autodesk.Revit.DB.ViewType.FloorPlan);
            var location = new RequestTypes.BoxCommentLocation();

            Assert.Throws<System.ArgumentException>(() => location.ApplyViewCamera(uidoc));
            Assert.Null(location.Viewpoint);
        }
    }
}
