// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>A type element (family type, view family type, ...).</summary>
public class ElementType : Element
{
    public ElementType(Document document, ElementId id)
        : base(document, id)
    {
    }
}
}
