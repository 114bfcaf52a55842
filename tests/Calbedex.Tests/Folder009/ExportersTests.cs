using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Revit;
using Calbedex.Tests.Start;
using TalbeZa.Core.SharedCommands;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    using ViewType = Autodesk.Revit.DB.ViewType;

    /// <summary>
    /// 009's commands without a button (Logout, the model-validation viewer's availability) and the
    /// exporters, run on the Revit stand-in.
    /// </summary>
    [Collection("Dialogs")]
    public class ExportersTests
    {
        private sealed class Connection : IRemoteConnection
        {
            public string User;
            public bool Throws;
            public int Disconnected;
            public TextEventArgs Connect(string address, nint handle) => null;
            public TextEventArgs Connect(string address, nint handle, BimSoftware software) => null;
            public void Disconnect() => Disconnected++;
            public NetworkCredential GetCredentials() => Throws ? throw new InvalidOperationException() : User == null ? null : new NetworkCredential(User, "token");
            public UploadItem GetCurrentProject() => null;
            public void AddSessionExpired(EventHandler<bool> handler) { }
            public void RemoveSessionExpired(EventHandler<bool> handler) { }
        }

        [Fact]
        public void Logout_DisconnectsTheSession()
        {
            var connection = new Connection { User = "user@example.com" };
            MessageBoxService.SetService(new Dialogs(connection));
            string message = null;

            Result result = new Logout().Execute(null, ref message, new ElementSet());

            Assert.Equal(Result.Succeeded, result);
            Assert.Equal(1, connection.Disconnected);
        }

        [Theory]
        [InlineData("user@example.com", false, true)]
        [InlineData(null, false, false)]
        [InlineData(null, true, true)] // a failing connection leaves the command available
        public void LogoutAvailability_FollowsTheStoredLogin(string user, bool throws, bool available)
        {
            MessageBoxService.SetService(new Dialogs(new Connection { User = user, Throws = throws }));

            Assert.Equal(available, new LogoutAvailability().IsCommandAvailable(RevitModel.Open(), new CategorySet()));
        }

        [Fact]
        public void ModelValidation_IsBlockedWhileTheViewerHostRuns()
        {
            var availability = new ModelValidationAvailability();
            try
            {
                ApplicationHost.isRunning = true;
                Assert.False(availability.IsCommandAvailable(null, new CategorySet()));
            }
            finally
            {
                ApplicationHost.isRunning = false;
            }
            Assert.True(availability.IsCommandAvailable(null, new CategorySet()));
        }

        [Theory]
        [InlineData(DeploymentEnvironment.Prod, "Prod")]
        [InlineData(DeploymentEnvironment.Stage, "Prod")]
        [InlineData(DeploymentEnvironment.DevSds, "Dev")]
        [InlineData(DeploymentEnvironment.Hotfix, "Local")]
        public void ViewerHost_StartsTheViewerOfItsEnvironment(DeploymentEnvironment environment, string target)
        {
            Assert.Equal(target, EnvironmentLauncher.MapEnvironment(environment).ToString());
        }
        private static Material PaintedMaterial(int transparency)
        {
            return new Material(null, new ElementId(7L)) { Color = new Color(10, 20, 30), Transparency = transparency };
        }

        private static ColorRecord Record(Color color, int transparency)
        {
            var record = new ColorRecord();
            record.SetColor(color);
            record.SetTransparency(transparency);
            return record;
        }

        [Fact]
        public void GeometryStyle_RecordColourBeatsMaterialAndTransparenciesStack()
        {
            // 30 % and 50 % transparency stacked: 0.7 * 0.5 = 0.35 opacity, so 65 %.
            Assert.Equal(new GeometryExporter.RenderStyle(1, 2, 3, 65), GraphicsOverrideHelper.GetMaterialColor(PaintedMaterial(30), Record(new Color(1, 2, 3), 50)));
            // A record without a colour keeps the material's; either transparency alone stands.
            Assert.Equal(new GeometryExporter.RenderStyle(10, 20, 30, 30), GraphicsOverrideHelper.GetMaterialColor(PaintedMaterial(30), Record(null, 0)));
            Assert.Equal(new GeometryExporter.RenderStyle(10, 20, 30, 40), GraphicsOverrideHelper.GetMaterialColor(null, Record(new Color(10, 20, 30), 40)));
        }

        [Fact]
        public void GeometryStyle_FallsBackToBlackAndIsUnstyledWithNothing()
        {
            var unpainted = new Material(null, new ElementId(8L)) { Transparency = 20 };

            Assert.Equal(new GeometryExporter.RenderStyle(0, 0, 0, 20), GraphicsOverrideHelper.GetMaterialColor(unpainted, null));
            Assert.Equal(GeometryExporter.RenderStyle.Unstyled, GraphicsOverrideHelper.GetMaterialColor(null, null));
        }

        [Theory]
        [InlineData(ViewType.FloorPlan, true, true)]
        [InlineData(ViewType.FloorPlan, false, false)] // looking down without a level
        [InlineData(ViewType.Section, false, true)]
        [InlineData(ViewType.ThreeD, false, false)]
        public void SheetExport_PlacesPlansSectionsAndElevations(ViewType viewType, bool levelled, bool planLike)
        {
            Document document = RevitModel.Open().ActiveUIDocument.Document;
            var view = new View(document, new ElementId(42L), "View", viewType) { ViewDirection = new XYZ(0, 0, 1) };
            if (levelled)
                view.GenLevel = new Level(document, new ElementId(43L), 10.0);

            Assert.Equal(planLike, SheetViewportExport.IsPlanView(view));
        }

        // The page exporter's lines keep an empty value at their end, so the map's count still
        // matches the fields a reader finds.
        [Fact]
        public void PageLines_KeepAnEmptyLastField()
        {
            string[] fields = new TabbedWriter().AppendText("props").AppendMap(new Dictionary<string, string> { { "Author", "" } }).EndLine().GetLines()[0].Split('\t');

            Assert.Equal(4, fields.Length);
            Assert.Equal("Author", fields[2]);
            Assert.Equal("", fields[3]);
        }

        [Fact]
        public void ViewExport_FailsWithTheViewExportErrorWhenRevitExportsNothing()
        {
            Document document = RevitModel.Open().ActiveUIDocument.Document;
            string missing = Path.Combine(Path.GetTempPath(), "CalbedexMissing" + Guid.NewGuid().ToString("N"));

            Assert.Throws<ExportException2>(() => ViewExportHelper.ExportView(document, missing, "view", document.ActiveView, new DWFXExportOptions()));
            Assert.Throws<NotImplementedException>(() => ViewExportHelper.ExportView(document, missing, "view", document.ActiveView, new object()));
        }

    }
}
