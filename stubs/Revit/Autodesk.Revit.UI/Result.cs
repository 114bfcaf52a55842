// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.UI
{
public enum Result
{
    Failed = -1,
    Succeeded = 0,
    Cancelled = 1
}
}
