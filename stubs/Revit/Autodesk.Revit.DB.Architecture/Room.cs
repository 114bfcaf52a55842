// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB.Architecture
{
public class Room : SpatialElement
{
    public Room(Document document, ElementId id)
        : base(document, id)
    {
    }

    public string Number { get; }

    /// <summary>The room's closed shell; null while its boundary does not close.</summary>
    public GeometryElement ClosedShell { get; }

    /// <summary>The height of the room's floor above its level (feet).</summary>
    public double BaseOffset { get; }

    /// <summary>The room's height up to its upper limit (feet).</summary>
    public double UnboundedHeight { get; }
}
}
