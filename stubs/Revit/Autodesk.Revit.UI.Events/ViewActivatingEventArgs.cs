// Stand-in for Revit's API: only the members that the add-in calls.
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Events
{
public class ViewActivatingEventArgs : EventArgs
{
    public View CurrentActiveView { get; }

    public View NewActiveView { get; }
}
}
