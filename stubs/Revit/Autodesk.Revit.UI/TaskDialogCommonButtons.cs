// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.UI
{
[System.Flags]
public enum TaskDialogCommonButtons
{
    None = 0,
    Ok = 1,
    Yes = 2,
    No = 4,
    Cancel = 8,
    Retry = 16,
    Close = 32
}
}
