// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>Computes the solid bounded by a room's or space's boundaries.</summary>
public class SpatialElementGeometryCalculator : System.IDisposable
{
    public SpatialElementGeometryCalculator(Document document)
    {
    }

    public SpatialElementGeometryResults CalculateSpatialElementGeometry(SpatialElement spatialElement) => new SpatialElementGeometryResults(spatialElement.BoundedSolid);

    public void Dispose()
    {
    }
}
}
