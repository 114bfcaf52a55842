// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class DWGExportOptions
{
    public ExportColorMode Colors { get; set; }

    public bool ExportingAreas { get; set; }

    public ACADVersion FileVersion { get; set; }

    public LineScaling LineScaling { get; set; }

    public bool MergedViews { get; set; }

    public bool SharedCoords { get; set; }

    public ExportUnit TargetUnit { get; set; }
}
}
