using Autodesk.Revit.UI;

internal sealed class DockPaneProvider : EntryDialogs.View, IDockablePaneProvider
{
    public void SetupDockablePane(DockablePaneProviderData data)
    {
        // The pane stays hidden until it is opened explicitly.
        data.VisibleByDefault = false;
        data.FrameworkElement = this;
        //dock docking pane to the right
        data.InitialState = new DockablePaneState {DockPosition = DockPosition.Right};
    }
    /// <summary>
    /// Called by the host when the pane is released; the view is disposed here.
    /// </summary>
    public void ReleaseResources() 
    {
        //close ui component
        Dispose();
    }
}
