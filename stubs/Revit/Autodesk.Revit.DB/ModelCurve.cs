// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class ModelCurve : CurveElement
{
    public ModelCurve(Document document, ElementId id)
        : base(document, id)
    {
    }
}
}
