// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>A piece of a room's boundary: its curve and the element that bounds it there.</summary>
public class BoundarySegment
{
    private readonly Curve curve;

    public Curve GetCurve() => curve;
}
}
