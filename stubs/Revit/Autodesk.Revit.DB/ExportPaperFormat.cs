// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public enum ExportPaperFormat
{
    Default,
    ISO_A1,
    ISO_A0
}
}
