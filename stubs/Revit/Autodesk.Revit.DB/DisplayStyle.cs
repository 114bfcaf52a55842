// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public enum DisplayStyle
{
    Realistic = 6,
    RealisticWithEdges = 7,
    Rendering = 4,
    FlatColors = 8
}
}
