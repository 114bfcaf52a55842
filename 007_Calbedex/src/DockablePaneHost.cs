/*
 * Serves this web-view control to Revit as a dockable pane that is hidden by default; Close
 * disposes the control.
 */
using Autodesk.Revit.UI;

internal sealed class DockablePaneHost : App.WebView.dje_zNM2ML462RZN7TFKR3BDUKMVUJ4SHQQZ87VBQRMBD_dortatix, IDockablePaneProvider
{
    public void SetupDockablePane(DockablePaneProviderData data)
    {
        data.VisibleByDefault = false;
        data.FrameworkElement = this;
        data.InitialState = new DockablePaneState();
        data.InitialState.DockPosition = (DockPosition)59421;
    }

    public void Close()
    {
        Dispose();
    }
}
