// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class SketchPlane : Element
{
    public SketchPlane(Document document, ElementId id, Plane plane)
        : base(document, id)
    {
        Plane = plane;
    }

    public Plane GetPlane() => Plane;

    private Plane Plane { get; }
}
}
