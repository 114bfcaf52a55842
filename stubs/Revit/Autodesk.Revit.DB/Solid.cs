// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class Solid : GeometryObject
{
    public FaceArray Faces { get; } = new FaceArray();

    internal Solid Transformed(Transform transform)
    {
        Solid solid = new Solid();
        foreach (Face face in Faces) solid.Faces.Append(face.Transformed(transform));
        return solid;
    }
}
}
