using System.Collections.Generic;
using Autodesk.Revit.DB;
using Calbedex.Tests.Start;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>The sheet export step's room export (RoomExporter's entry), run on the Revit stand-in.</summary>
    public class SheetExportStepTests
    {
        private sealed class LogOnlyWriter : ISpaceExporter
        {
            public List<string> Log = new List<string>();
            public void RenameTarget(string name) => Log.Add(name);
            public double GetTolerance() => throw new System.NotSupportedException();
            public string GetLog() => throw new System.NotSupportedException();
            public void SetProperty(string name, string value) => throw new System.NotSupportedException();
            public StringPair CreateParameter(string name, double value) => throw new System.NotSupportedException();
            public void ExportRoom(Autodesk.Revit.DB.Architecture.Room room, string name, List<StringPair> parameters, List<ParameterMapping> mappings, List<RoomFace> faces, double elevation, double height, double scale) => throw new System.NotSupportedException();
            public void ExportRoom(string name, List<StringPair> parameters, List<ParameterMapping> mappings, List<List<Vector2>> outlines, double elevation) => throw new System.NotSupportedException();
            public void ExportSheet(string name, List<ParameterMapping> mappings, List<List<Vector2>> outlines, double elevation) => throw new System.NotSupportedException();
            public void ExportSheet(string name, string id, long number, double elevation, List<ParameterMapping> mappings, List<RoomFace> faces) => throw new System.NotSupportedException();
            public ExportMode GetPrimaryGeometry() => throw new System.NotSupportedException();
            public ExportMode GetSecondaryGeometry() => throw new System.NotSupportedException();
        }

        [Fact]
        public void AreaPlansLogTheirZeroAreasAndSkipTemplates()
        {
            Document document = RevitModel.Open(false, "View: FloorPlan Area Plan 1 @ 0", "Template: FloorPlan Area Template @ 0", "Area: Lobby").ActiveUIDocument.Document;
            LogOnlyWriter writer = new LogOnlyWriter();

            RoomExporter.ExportAreaPlans(document, writer, XYZ.Zero);

            Assert.Equal(new[] { "Zero Area for roomElement: Lobby (Area Plan 1)" }, writer.Log);
        }
    }
}
