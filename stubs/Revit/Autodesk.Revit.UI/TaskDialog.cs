// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.UI
{
/// <summary>The host's message dialog. With no user to answer, it is written to the console and answered
/// with its first button.</summary>
public class TaskDialog
{
    public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons)
    {
        Console.WriteLine("[TaskDialog] " + title + ": " + mainInstruction);
        foreach (TaskDialogCommonButtons button in Enum.GetValues(typeof(TaskDialogCommonButtons)))
        {
            if (button != TaskDialogCommonButtons.None && buttons.HasFlag(button))
            {
                return (TaskDialogResult)Enum.Parse(typeof(TaskDialogResult), button.ToString());
            }
        }
        return TaskDialogResult.None;
    }

    /// <summary>The dialog with only its close button: written to the console and closed.</summary>
    public static TaskDialogResult Show(string title, string mainInstruction)
    {
        Console.WriteLine("[TaskDialog] " + title + ": " + mainInstruction);
        return TaskDialogResult.Close;
    }
}
}
