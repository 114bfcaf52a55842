// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class Level : Element
{
    public Level(Document document, ElementId id, double elevation)
        : base(document, id)
    {
        Elevation = elevation;
        ProjectElevation = elevation;
    }

    public double Elevation { get; }

    public double ProjectElevation { get; }
}
}
