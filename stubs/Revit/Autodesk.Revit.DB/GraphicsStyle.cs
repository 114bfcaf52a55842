// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class GraphicsStyle : Element
{
    public GraphicsStyle(Document document, ElementId id)
        : base(document, id)
    {
    }

    public Category GraphicsStyleCategory { get; }
}
}
