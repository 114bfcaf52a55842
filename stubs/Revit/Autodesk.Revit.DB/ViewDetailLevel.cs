// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public enum ViewDetailLevel
{
    Undefined = 0,
    Coarse = 1,
    Medium = 2,
    Fine = 3
}
}
