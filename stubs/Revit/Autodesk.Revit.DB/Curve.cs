// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
/// <summary>A bounded curve between its two end points.</summary>
public abstract class Curve : GeometryObject
{
    private readonly XYZ[] endPoints;

    protected Curve(XYZ start, XYZ end)
    {
        endPoints = new[] { start, end };
    }

    /// <summary>The start (0) or end (1) point.</summary>
    public XYZ GetEndPoint(int index) => endPoints[index];

    public bool IsBound => true;

    /// <summary>Points along the curve from start to end; a line gives its two end points.</summary>
    public virtual IList<XYZ> Tessellate() => new List<XYZ>(endPoints);
}
}
