// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.UI.Events
{
public class DockableFrameVisibilityChangedEventArgs : EventArgs
{
    public DockableFrameVisibilityChangedEventArgs(DockablePaneId paneId, bool dockableFrameShown)
    {
        PaneId = paneId;
        DockableFrameShown = dockableFrameShown;
    }

    public DockablePaneId PaneId { get; }

    public bool DockableFrameShown { get; }
}
}
