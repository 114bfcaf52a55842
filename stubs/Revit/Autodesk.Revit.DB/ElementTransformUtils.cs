// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public static class ElementTransformUtils
{
    /// <summary>Mirrors the element about the plane; the stand-in's elements have no placement to change.</summary>
    public static void MirrorElement(Document document, ElementId elementToMirror, Plane plane)
    {
    }
}
}
