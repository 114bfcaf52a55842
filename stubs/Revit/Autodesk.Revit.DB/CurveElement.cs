// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class CurveElement : Element
{
    public CurveElement(Document document, ElementId id)
        : base(document, id)
    {
    }
}
}
