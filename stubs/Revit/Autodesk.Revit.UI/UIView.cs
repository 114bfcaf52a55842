// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;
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

    private XYZ corner1 = XYZ.Zero;

    private XYZ corner2 = XYZ.Zero;

    /// <summary>The view window's place on screen (here a 1280 x 720 window).</summary>
    public Rectangle GetWindowRectangle() => new Rectangle(0, 0, 1280, 720);

    /// <summary>The two corners of the zoomed area, in model coordinates.</summary>
    public IList<XYZ> GetZoomCorners() => new List<XYZ> { corner1, corner2 };

    public void ZoomToFit()
    {
    }

    public void ZoomAndCenterRectangle(XYZ viewCorner1, XYZ viewCorner2)
    {
        corner1 = viewCorner1;
        corner2 = viewCorner2;
    }
}
}
