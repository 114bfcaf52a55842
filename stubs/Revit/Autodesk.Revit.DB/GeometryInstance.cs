// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>An instance of a symbol's geometry. The stand-in's instance holds its geometry already
/// placed, at every transform asked for.</summary>
public class GeometryInstance : GeometryObject
{
    private readonly GeometryElement geometry;

    public GeometryInstance(GeometryElement geometry)
    {
        this.geometry = geometry;
    }

    public GeometryElement GetInstanceGeometry(Transform coordinateSystem) => geometry;
}
}
