// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB.Architecture
{
public class Room : SpatialElement
{
    public Room(Document document, ElementId id)
        : base(document, id)
    {
    }
}
}
