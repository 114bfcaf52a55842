// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class ModelLine : ModelCurve
{
    public ModelLine(Document document, ElementId id)
        : base(document, id)
    {
    }
}
}
