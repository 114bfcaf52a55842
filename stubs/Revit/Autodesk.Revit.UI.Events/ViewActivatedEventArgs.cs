// Stand-in for Revit's API: only the members that the add-in calls.
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Events
{
public class ViewActivatedEventArgs : EventArgs
{
    public ViewActivatedEventArgs(View previousActiveView, View currentActiveView)
    {
        PreviousActiveView = previousActiveView;
        CurrentActiveView = currentActiveView;
    }

    public View PreviousActiveView { get; }

    public View CurrentActiveView { get; }
}
}
