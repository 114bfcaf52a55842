// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class GeometryObject
{
    private static int nextId;

    public int Id { get; } = ++nextId;

    public ElementId GraphicsStyleId { get; } = ElementId.InvalidElementId;

    public Visibility Visibility { get; } = Visibility.Visible;
}
}
