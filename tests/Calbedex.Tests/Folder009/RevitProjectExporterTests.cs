using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Tests.Start;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    using ViewType = Autodesk.Revit.DB.ViewType;

    /// <summary>The upload window's model data (RevitProjectExporter over a Revit document on the stand-in).</summary>
    public class RevitProjectExporterTests
    {
        public RevitProjectExporterTests()
        {
            // The exporter reads the document through ThreadHelper, on the context the session captures.
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            ThreadHelper.CaptureSyncContext();
            SynchronizationContext.SetSynchronizationContext(previous);
        }

        private static Document Model(params string[] lines) => RevitModel.Open(false, lines).ActiveUIDocument.Document;

        private static View ViewNamed(Document doc, string name) => new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>().First(view => view.Name == name);

        [Fact]
        public void TheUploadWindowListsTheModelsViewsAndSheetsWithTheSheetsPlans()
        {
            Document doc = Model("View: FloorPlan Ground @ 0", "View: ThreeD Facade", "Sheet: A101 Plans", "Viewport: A101 Ground", "Viewport: A101 Facade");

            List<global::ProjectInfo> items = new RevitProjectExporter(doc).GetItemsA();

            Assert.Equal(new[] { "{3D}", "Ground", "Facade", "Plans" }, items.Select(item => item.Name));
            Assert.All(items, item => Assert.Equal(doc.ProjectInformation.UniqueId, item.Reference));
            Assert.Null(items[1].Category);
            Assert.Null(items[1].GetItems());
            // Of the sheet's viewports only the plan's becomes an entry, with the plan's level.
            Assert.Equal("A101", items[3].Category);
            View ground = ViewNamed(doc, "Ground");
            PluginEntry entry = Assert.Single(items[3].GetItems());
            Assert.Equal(ground.UniqueId, entry.ItemName);
            Assert.Equal(ground.GenLevel.UniqueId, entry.ItemCode);
        }

        [Theory]
        [InlineData("View: DraftingView Detail", true)]
        [InlineData("Sheet: A102 Details", true)]
        [InlineData("Template: FloorPlan Detail", false)]
        [InlineData("Template: ThreeD Detail", false)]
        public void ModelViews_AreTheViewsAndSheetsButNoTemplates(string line, bool listed)
        {
            Document doc = Model(line);

            List<global::ProjectInfo> items = new RevitProjectExporter(doc).GetItemsA();

            Assert.Equal(listed, items.Any(item => item.Name == line.Split(' ').Last()));
        }

        [Fact]
        public void ModelViews_AreReadOnceSoAViewAddedLaterIsNotListed()
        {
            Document doc = Model();
            var exporter = new RevitProjectExporter(doc);
            Assert.Single(exporter.GetItemsA());

            View3D.CreateIsometric(doc, ElementId.InvalidElementId);

            Assert.Single(exporter.GetItemsA());
            Assert.Equal(2, new RevitProjectExporter(doc).GetItemsA().Count);
        }

        [Fact]
        public void ThreeDViews_AreTheNonTemplateOnesWithTheActiveViewEnabled()
        {
            Document doc = Model("View: ThreeD Facade", "Template: ThreeD Presentation", "View: FloorPlan Ground @ 0");

            List<PluginData> views = new RevitProjectExporter(doc).Get3DViews();

            Assert.Equal(new[] { "{3D}", "Facade" }, views.Select(view => view.Name));
            Assert.Equal(new[] { true, false }, views.Select(view => view.GetEnabled()));
            Assert.Equal(doc.ActiveView.Id.Value.ToString(), views[0].GetLabel());
        }

        [Theory]
        [InlineData(ViewType.FloorPlan, AccessLevel.Plan, true)]
        [InlineData(ViewType.Section, AccessLevel.Plan, true)]
        [InlineData(ViewType.Elevation, AccessLevel.Plan, true)]
        [InlineData(ViewType.DraftingView, AccessLevel.Drawing, true)]
        [InlineData(ViewType.ThreeD, AccessLevel.Model, false)]
        [InlineData(ViewType.Schedule, AccessLevel.Other, false)]
        public void SheetSets_GiveEachViewItsKindAndOnlyPlansAndDrawingsCanBeDownloaded(ViewType viewType, AccessLevel access, bool downloadable)
        {
            Document doc = Model("View: " + viewType + " Member");
            ViewSheetSetting setting = doc.PrintManager.ViewSheetSetting;
            setting.CurrentViewSheetSet.Views.Insert(ViewNamed(doc, "Member"));
            setting.SaveAs("Set");
            var exporter = new RevitProjectExporter(doc);

            FilteredPluginData set = Assert.Single(exporter.GetSheetSetItems());

            Assert.Equal("Set", set.Name);
            Assert.Equal(access, Assert.Single(set.GetItems()).GetAccess());
            Assert.Equal(downloadable, exporter.HasViewSets());
        }

        [Fact]
        public void SheetSets_NoneGiveNullAndNothingToDownload()
        {
            var exporter = new RevitProjectExporter(Model("View: FloorPlan Ground @ 0"));

            Assert.Null(exporter.GetSheetSetItems());
            Assert.False(exporter.HasViewSets());
        }

        [Theory]
        [InlineData(-997L, ViewDetailLevel.Coarse, true)]
        [InlineData(-997L, ViewDetailLevel.Fine, false)]
        [InlineData(-996L, ViewDetailLevel.Coarse, false)]
        public void UploadOfA3DView_OnlyForTheModelContextAndNotAtFineDetail(long context, ViewDetailLevel detail, bool upload)
        {
            Document doc = Model();
            doc.ActiveView.DetailLevel = detail;
            var file = new PluginWeb_File();
            file.Properties.Add(new PluginWeb_Property { PropertyDefinitionMasterID = -997L, DropdownValue = new BoxPropertyDropdown { SelectedEntry = new BoxPropertyDropdownEntry { Id = doc.ActiveView.UniqueId } } });

            Assert.Equal(upload, new RevitProjectExporter(doc).ShouldUploadFile(context, file));
        }

        [Fact]
        public void ViewsByUniqueId_InTheOrderAskedAndUnknownIdsLeftOut()
        {
            Document doc = Model("View: FloorPlan Ground @ 0", "View: FloorPlan First @ 10");

            List<global::ProjectInfo> items = new RevitProjectExporter(doc).GetItemsByNames(new List<string> { ViewNamed(doc, "First").UniqueId, "missing", ViewNamed(doc, "Ground").UniqueId });

            Assert.Equal(new[] { "First", "Ground" }, items.Select(item => item.Name));
        }
        [Fact]
        public void ParameterValues_ComeFromTheViewsThatHoldTheParameter()
        {
            Document doc = Model("View: ThreeD Facade", "View: FloorPlan Ground @ 0");
            View facade = ViewNamed(doc, "Facade");
            facade.get_Parameter(BuiltInParameter.VIEW_DETAIL_LEVEL).Set(3);
            var exporter = new RevitProjectExporter(doc);

            Dictionary<string, string> values = exporter.GetParameterValues("VIEW_DETAIL_LEVEL");

            Assert.Equal(new[] { doc.ActiveView.UniqueId, facade.UniqueId }, values.Keys);
            Assert.Equal("3", values[facade.UniqueId]);
            Assert.Equal("3", exporter.GetParameterValue(facade.UniqueId, "VIEW_DETAIL_LEVEL"));
            Assert.Equal(string.Empty, exporter.GetParameterValue(ViewNamed(doc, "Ground").UniqueId, "VIEW_DETAIL_LEVEL"));
        }

        [Fact]
        public void ParameterValue_OfALengthInFeetIsItsNumber()
        {
            var length = new Parameter(new InternalDefinition("Length", new ForgeTypeId(), BuiltInParameter.INVALID), StorageType.Double, new ForgeTypeId("autodesk.unit.unit:feet-1.0.1"));
            length.Set(12);

            Assert.Equal("12", RevitDocumentHelpers.GetParameterDisplayValue(length, null));
        }

        [Fact]
        public void ViewImage_IsReadFromTheFileRevitExportsForTheViewAndNullForAnUnknownView()
        {
            Document doc = Model();
            var exporter = new RevitProjectExporter(doc);

            // Revit names the file after the view; the stand-in's image is empty.
            Assert.Empty(exporter.GetBytes(doc.ActiveView.UniqueId));
            Assert.Null(exporter.GetBytes("missing"));
        }
    }
}
