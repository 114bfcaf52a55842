// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class ReferencePlane : Element
{
    private readonly Plane plane;

    public ReferencePlane(Document document, ElementId id, Plane plane)
        : base(document, id)
    {
        this.plane = plane;
    }

    public Plane GetPlane() => plane;
}
}
