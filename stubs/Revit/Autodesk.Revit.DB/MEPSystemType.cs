// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class MEPSystemType : ElementType
{
    public MEPSystemType(Document document, ElementId id)
        : base(document, id)
    {
    }

    public Color LineColor { get; } = Color.InvalidColorValue;

    public ElementId MaterialId { get; } = ElementId.InvalidElementId;
}
}
