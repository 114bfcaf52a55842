// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.UI
{
public enum ExternalEventRequest
{
    Accepted,
    Pending,
    Denied,
    TimedOut
}
}
