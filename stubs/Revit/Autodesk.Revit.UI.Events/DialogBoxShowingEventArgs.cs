// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.UI.Events
{
/// <summary>Raised before the host shows one of its dialogs; a handler may answer it instead of the user.</summary>
public class DialogBoxShowingEventArgs : EventArgs
{
    public DialogBoxShowingEventArgs(string dialogId)
    {
        DialogId = dialogId;
    }

    public string DialogId { get; }

    public bool OverrideResult(int resultCode)
    {
        OverriddenResult = resultCode;
        return true;
    }

    /// <summary>The answer a handler gave, or null when the user is to answer.</summary>
    public int? OverriddenResult { get; private set; }
}
}
