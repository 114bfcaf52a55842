// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.UI
{
public class DockablePaneProviderData
{
    public bool VisibleByDefault { get; set; }

    public System.Windows.FrameworkElement FrameworkElement { get; set; }

    public DockablePaneState InitialState { get; set; }
}
}
