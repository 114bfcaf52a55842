using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Tests.Start;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>
    /// The comments pane's Revit side: what the page's select and viewpoint calls post to
    /// ViewRestorer, run as Revit runs an external event when it is idle. (The pane itself,
    /// RevitCommentsApplication with RevitCommentsCommands, holds WPF parts and is not run here.)
    /// </summary>
    public class CommentsPaneTests
    {
        private static void RunWhenIdle(UIApplication app, ItemsChangedEventArgs<ElementId> request)
        {
            var restorer = new ViewRestorer();
            Assert.Equal(ExternalEventRequest.Accepted, restorer.Post(request));
            restorer.Execute(app);
        }

        // The request that RevitCommentsCommands.SelectModel posts for a comment's viewpoint.
        private static ItemsChangedEventArgs<ElementId> Viewpoint(bool perspective, List<ElementId> hide = null, List<ElementId> select = null, List<BoxCommentLocationModelClippingPlane> planes = null)
        {
            Vector32 up = new Vector32(0, 1, 0), eye = new Vector32(1, 2, 3), direction = new Vector32(0, 0, -1);
            return new ItemsChangedEventArgs<ElementId>
            {
                label = "ZoomIfc",
                source = perspective ? new ToleranceSetting(up, eye, direction, 1.5, 45) : new ScaledMeasure(up, eye, direction, 1.5, 10),
                addedItems = hide ?? new List<ElementId>(),
                removedItems = select ?? new List<ElementId>(),
                clippingPlanes = planes
            };
        }

        private static View3D AddView(Document doc) => View3D.CreateIsometric(doc, doc.GetDefaultElementTypeId(ElementTypeGroup.ViewType3D));

        [Fact]
        public void SelectFile_OpensTheViewThatTheDrawingCameFrom()
        {
            UIApplication app = RevitModel.Open();
            View3D drawing = AddView(app.ActiveUIDocument.Document);

            RunWhenIdle(app, new ItemsChangedEventArgs<ElementId> { label = drawing.UniqueId });

            Assert.Same(drawing, app.ActiveUIDocument.ActiveView);
        }

        [Theory]
        [InlineData("")]
        [InlineData("no-view-of-this-model")]
        public void SelectFile_WithoutAMatchingView_LeavesTheActiveView(string uniqueId)
        {
            UIApplication app = RevitModel.Open();
            View active = app.ActiveUIDocument.ActiveView;
            AddView(app.ActiveUIDocument.Document);

            RunWhenIdle(app, new ItemsChangedEventArgs<ElementId> { label = uniqueId });

            Assert.Same(active, app.ActiveUIDocument.ActiveView);
        }

        // The source decides the projection (ToleranceSetting: perspective, ScaledMeasure:
        // orthographic); the comment's elements are selected last.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SelectModel_RestoresTheViewpointInTheActive3DView(bool perspective)
        {
            UIApplication app = RevitModel.Open();
            View3D active = (View3D)app.ActiveUIDocument.ActiveView;
            var selected = new List<ElementId> { app.ActiveUIDocument.Document.ProjectInformation.Id };

            RunWhenIdle(app, Viewpoint(perspective, select: selected));

            Assert.Same(active, app.ActiveUIDocument.ActiveView);
            Assert.Equal(perspective, active.IsPerspective);
            Assert.Equal(selected, app.ActiveUIDocument.Selection.GetElementIds());
        }

        [Fact]
        public void SelectModel_HidesOnlyElementsThatCanBeHidden()
        {
            UIApplication app = RevitModel.Open();
            Document doc = app.ActiveUIDocument.Document;
            View3D active = (View3D)app.ActiveUIDocument.ActiveView;
            View3D otherView = AddView(doc);

            RunWhenIdle(app, Viewpoint(false, hide: new List<ElementId> { doc.ProjectInformation.Id, otherView.Id }));

            Assert.False(active.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, doc.ProjectInformation.Id));
            Assert.True(active.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, otherView.Id));
        }

        // A locked view is never changed: the viewpoint opens in a new 3D view.
        [Fact]
        public void SelectModel_KeepsALockedView_AndOpensANewOne()
        {
            UIApplication app = RevitModel.Open();
            View3D active = (View3D)app.ActiveUIDocument.ActiveView;
            active.IsLocked = true;
            var before = active.GetOrientation();

            RunWhenIdle(app, Viewpoint(true));

            View3D opened = Assert.IsType<View3D>(app.ActiveUIDocument.ActiveView);
            Assert.NotSame(active, opened);
            Assert.True(opened.IsPerspective);
            Assert.Same(before, active.GetOrientation());
        }

        // Revit starts no transaction in a read-only model: the viewpoint is not restored, no view
        // is made and the failure ends in the log, not in Revit.
        [Fact]
        public void SelectModel_InAReadOnlyModel_ChangesNothing()
        {
            UIApplication app = RevitModel.Open();
            Document doc = app.ActiveUIDocument.Document;
            View3D active = (View3D)app.ActiveUIDocument.ActiveView;
            doc.IsReadOnly = true;
            var before = active.GetOrientation();
            int views = RevitDocumentHelpers.GetNonTemplate3DViews(doc).Count;

            RunWhenIdle(app, Viewpoint(true));

            Assert.Same(active, app.ActiveUIDocument.ActiveView);
            Assert.Same(before, active.GetOrientation());
            Assert.Equal(views, RevitDocumentHelpers.GetNonTemplate3DViews(doc).Count);
        }

        // The Comments button refuses the development and staging platforms (the first three
        // letters of CALBEDEX_ENV count).
        [Theory]
        [InlineData(null, true)]
        [InlineData("production", true)]
        [InlineData("develop", false)]
        [InlineData("STAGING", false)]
        public void CommentsButton_RefusesTheDevelopmentAndStagingPlatforms(string platform, bool allowed)
        {
            string before = System.Environment.GetEnvironmentVariable("CALBEDEX_ENV");
            try
            {
                System.Environment.SetEnvironmentVariable("CALBEDEX_ENV", platform);
                Assert.Equal(allowed, new Calbedex.Plugins.Revit.BoxComments().IsCorrectEnvironment());
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("CALBEDEX_ENV", before);
            }
        }

        // Only six planes close a box; anything else leaves the section box off.
        [Theory]
        [InlineData(6, true)]
        [InlineData(5, false)]
        public void SelectModel_SetsTheSectionBoxOnlyFromSixPlanes(int count, bool boxed)
        {
            UIApplication app = RevitModel.Open();
            View3D active = (View3D)app.ActiveUIDocument.ActiveView;
            active.IsSectionBoxActive = true;
            var normals = new[] { new Vector32(1, 0, 0), new Vector32(-1, 0, 0), new Vector32(0, 1, 0), new Vector32(0, -1, 0), new Vector32(0, 0, 1), new Vector32(0, 0, -1) };
            var planes = normals.Take(count).Select(n => new BoxCommentLocationModelClippingPlane { Location = n * 2, Direction = n }).ToList();

            RunWhenIdle(app, Viewpoint(false, planes: planes));

            Assert.Equal(boxed, active.IsSectionBoxActive);
        }
    }
}
