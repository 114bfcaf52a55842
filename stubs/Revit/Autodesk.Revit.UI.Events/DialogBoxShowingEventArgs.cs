// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.UI.Events
{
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

    internal int? OverriddenResult { get; private set; }
}
}
