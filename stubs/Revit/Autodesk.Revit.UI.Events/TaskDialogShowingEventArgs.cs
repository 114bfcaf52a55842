// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.UI.Events
{
public class TaskDialogShowingEventArgs : DialogBoxShowingEventArgs
{
    public string Message { get; }
}
}
