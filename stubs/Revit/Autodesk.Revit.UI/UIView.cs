// Stand-in for Revit's API: only the members that the add-in calls.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
/// <summary>An open view window of the active document.</summary>
public class UIView
{
    internal UIView(ElementId viewId)
    {
        ViewId = viewId;
    }

    public ElementId ViewId { get; }

    public void ZoomToFit()
    {
    }

    public void ZoomAndCenterRectangle(XYZ viewCorner1, XYZ viewCorner2)
    {
    }
}
}
