/*
 * Acts as a Revit dockable pane whose content is this object itself; the pane starts hidden, docks
 * on the right, and DisposePane forwards to Dispose.
 */
using App.Assets.Columns;
using Autodesk.Revit.UI;

internal sealed class PaneProvider : IPaneLifetime, IDockablePaneProvider
{
    public void SetupDockablePane(DockablePaneProviderData data)
    {
        data.VisibleByDefault = false;
        data.FrameworkElement = this;
        data.InitialState = new DockablePaneState();
        // On load position
        data.InitialState.DockPosition = DockPosition.Right;
    }

    public void DisposePane()
    {
        Dispose();
    }
}
