// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>An area of an area plan.</summary>
public class Area : SpatialElement
{
    public Area(Document document, ElementId id)
        : base(document, id)
    {
    }
}
}
