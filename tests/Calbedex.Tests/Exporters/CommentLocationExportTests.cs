using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Revit.Comments;
using Calbedex.Tests.Start;
using Xunit;

namespace Calbedex.Tests.Exporters
{
    /// <summary>
    /// What RevitCommentsCommands.GetModel gathers for a new comment in a 3D view, run as it joins
    /// them: the elements through RevitCommentsApplication's exporter and export context, then the
    /// section box's planes.
    /// </summary>
    public class CommentLocationExportTests
    {
        // The smaller group is sent: with one wall shown and one hidden, the hidden wall is peeled
        // and elements are shown by default; the selection is reported as it stands.
        [Fact]
        public void CommentsExportContext_PeelsTheWallHiddenInTheView_AndReportsTheSelection()
        {
            UIDocument uidoc = RevitModel.Open(false, "Wall: Shown", "Wall: Hidden").ActiveUIDocument;
            Document document = uidoc.Document;
            Element shown = new FilteredElementCollector(document).First(element => element.Name == "Shown");
            Element hidden = new FilteredElementCollector(document).First(element => element.Name == "Hidden");
            uidoc.ActiveView.HideElementsTemporary(new[] { hidden.Id });
            uidoc.Selection.SetElementIds(new[] { shown.Id });
            var context = new RevitCommentsExportContext(uidoc);

            new CustomExporter(document, context).Export(uidoc.ActiveView);

            Assert.False(context.ElementsDefaultHidden);
            Assert.Equal(hidden.Id.ToString(), Assert.Single(context.PeelingElements).AuthoringToolID);
            var selected = Assert.Single(context.SelectedElements);
            Assert.Equal(shown.Id.ToString(), selected.AuthoringToolID);
            Assert.Equal(22, selected.IfcGuid.Length);
        }

        // Each max face lies its box extent (10, 20, 30 ft, in metres) beyond the min face, along
        // its own outward normal; without an active section box no plane is written.
        [Fact]
        public void SectionBoxPlanes_PlaceEachFaceAtTheBoxExtentAlongItsNormal()
        {
            UIDocument uidoc = RevitModel.Open().ActiveUIDocument;
            View3D view = (View3D)uidoc.ActiveView;
            var location = new RequestTypes.BoxCommentLocation();

            location.AttachSectionBoxPlanes(uidoc);
            Assert.Empty(location.ClippingPlanes);

            view.SetSectionBox(new BoundingBoxXYZ { Min = new XYZ(2, 4, 6), Max = new XYZ(12, 24, 36) });
            location.AttachSectionBoxPlanes(uidoc);

            Assert.Equal(6, location.ClippingPlanes.Count);
            for (int axis = 0; axis < 3; axis++)
            {
                var min = location.ClippingPlanes[2 * axis];
                var max = location.ClippingPlanes[2 * axis + 1];
                Vector32 expected = max.Direction * (float)(10 * (axis + 1) * 0.3048);
                Vector32 offset = max.Location - min.Location;
                Assert.True((offset - expected).LengthSquared() < 1e-6, $"axis {axis}: {offset} is not {expected}");
                Assert.True((min.Direction + max.Direction).LengthSquared() < 1e-6);
            }
        }

        // A component's IfcGuid is the element's export id in the IFC form (digits, A-Z, a-z, _, $),
        // so comments match the same element in the model's IFC export.
        [Theory]
        [InlineData("00000000-0000-0000-0000-000000000024", "000000000000000000000a")]
        [InlineData("00000000-0000-0000-0000-00000000003e", "000000000000000000000_")]
        public void ComponentIfcGuid_UsesTheIfcAlphabet(string exportId, string ifcGuid)
        {
            Assert.Equal(ifcGuid, ShortGuid.ToShortGuid(new Guid(exportId)));
        }
    }
}
