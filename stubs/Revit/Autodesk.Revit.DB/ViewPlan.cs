// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class ViewPlan : View
{
    private readonly PlanViewRange viewRange = new PlanViewRange();

    public ViewPlan(Document document, ElementId id, string name)
        : base(document, id, name, ViewType.FloorPlan)
    {
        ViewDirection = new XYZ(0, 0, 1);
    }

    public PlanViewRange GetViewRange() => viewRange;
}
}
