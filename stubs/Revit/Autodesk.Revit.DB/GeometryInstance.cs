// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>An instance of a symbol's geometry, placed by its transform.</summary>
public class GeometryInstance : GeometryObject
{
    public GeometryInstance(GeometryElement symbolGeometry, Transform transform)
    {
        SymbolGeometry = symbolGeometry;
        Transform = transform;
    }

    public GeometryElement SymbolGeometry { get; }

    public Transform Transform { get; }

    /// <summary>The symbol's geometry placed by the instance's transform and then by the given one;
    /// the stand-in moves the vertices of meshes and of solids' faces.</summary>
    public GeometryElement GetInstanceGeometry(Transform coordinateSystem) => SymbolGeometry.GetTransformed(coordinateSystem.Multiply(Transform));
}
}
