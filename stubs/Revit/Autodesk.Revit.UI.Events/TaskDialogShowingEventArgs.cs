// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.UI.Events
{
public class TaskDialogShowingEventArgs : DialogBoxShowingEventArgs
{
    public TaskDialogShowingEventArgs(string dialogId, string message)
        : base(dialogId)
    {
        Message = message;
    }

    public string Message { get; }
}
}
