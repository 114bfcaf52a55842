// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public enum Visibility
{
    Visible = 0,
    Invisible = 1
}
}
