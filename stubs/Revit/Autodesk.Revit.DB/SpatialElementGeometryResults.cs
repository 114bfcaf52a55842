// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class SpatialElementGeometryResults
{
    private readonly Solid solid;

    internal SpatialElementGeometryResults(Solid solid)
    {
        this.solid = solid;
    }

    public Solid GetGeometry() => solid;
}
}
