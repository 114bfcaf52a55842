// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public enum ViewportRotation
{
    None = 0,
    Clockwise = 1,
    Counterclockwise = 2
}
}
