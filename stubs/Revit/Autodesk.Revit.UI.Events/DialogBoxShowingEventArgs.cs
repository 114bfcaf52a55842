// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.UI.Events
{
/// <summary>Raised before the host shows one of its dialogs; a handler may answer it instead of the user.</summary>
public class DialogBoxShowingEventArgs : EventArgs
{
    public string DialogId { get; }

    /// <summary>The stand-in shows no dialogs, so nothing takes the answer.</summary>
    public void OverrideResult(int resultCode)
    {
    }
}
}
