// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class Grid : Element
{
    public Grid(Document document, ElementId id, Curve curve)
        : base(document, id)
    {
        Curve = curve;
    }

    public Curve Curve { get; }

    public bool IsCurved => !(Curve is Line);
}
}
